/*
 * Shifts the sorting order of a set of renderers by a layer offset while keeping each renderer's
 * original order, so repeated calls replace the offset instead of stacking it. Start captures
 * child renderers, inactive ones included, and must run before AddSpriteRenderers. Adding the same
 * renderer twice throws, because Dictionary.Add rejects duplicate keys.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EatMe.Layering;
using UnityEngine;

public class ControllerLayer: MonoBehaviour {
	
	public RenderingLayer Layer;
	public int CurrentLayer {get; private set;}
	
	private Dictionary<Renderer, int> renderers;
	
	private void Start()
	{
		renderers = new Dictionary<Renderer, int>();
		Array.ForEach(GetComponentsInChildren<Renderer>(true), spriteRenderer => {
			renderers.Add(spriteRenderer, spriteRenderer.sortingOrder);
		});
		CurrentLayer = 0;
	}
	
	public void AddSpriteRenderers(Renderer[] arr)
	{
		Array.ForEach(arr, spriteRenderer => {
			renderers.Add(spriteRenderer, spriteRenderer.sortingOrder);
		});
	}
	
	public void UpdateRenderers(int layer)
	{
		
		if(renderers != null && renderers.Any())
		{
			CurrentLayer = layer;
			foreach(KeyValuePair<Renderer, int> item in renderers)
			{
				// Destroyed Unity renderers compare equal to null, so their entries are skipped
				// rather than throwing.
				if(item.Key != null)
				{
					item.Key.sortingLayerName = Layer.ToString();
					// Example: with a stored order of 3, layer 10 gives 13, and a later call with
					// 20 gives 23, not 33.
					item.Key.sortingOrder = item.Value + layer;
				}
			}
		}
	}
}
