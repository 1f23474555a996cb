/*
 * Fills a grid of item views from an array of required-item statuses, handing each entry to its
 * view through SetItemData when the base grid refreshes.
 */
using UnityEngine;
using EatMe.FishCollection;

namespace EatMe.Tutorial
{
    public class EvolutionTutorialItemGridView : GridView<ItemView, ItemRequiredStatus>
    {
        public void UpdateItems(ItemRequiredStatus[] arr)
        {
            UpdateGrid(arr);
        }

        protected override void UpdateItem(ItemView item, ItemRequiredStatus data)
        { 
            item.SetItemData(data);
        }
    }
}
