/*
 * Fills a row of star images from a count, using sprite 0 for earned stars and sprite 1 for the
 * rest.
 */
using UnityEngine;
using UnityEngine.UI;

namespace EatMe.Tournament
{
    public class TournamentStarsView : MonoBehaviour
    {
        public Image[] stars;
        public Sprite[] starSprites;
        public bool showDisanledStar;

        public void SetStars(int star)
        {
            for ( int i = 0; i < stars.Length; i++)
            {
                stars[i].sprite = starSprites[ i < star ? 0 : 1];
                // Unearned stars stay visible only if showDisanledStar is set.
                stars[i].enabled = i < star || showDisanledStar;
            }
        }

    }
}
