/*
 * Shows queued sprites one after another, each for its own time, growing the display in and
 * shrinking it out between them. A sprite equal to the last one queued extends that entry instead
 * of adding one, and only one display loop runs at a time. Once the queue empties, both lists are
 * cleared, DisplayAsEnded fires and a OneShot display destroys itself.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Display : UI {

	public bool OneShot;

	public SpriteRenderer SpriteDisplay;

	List<Sprite> spritesToShow;
	public List<Sprite> SpritesToShow;
	public List<float> TimesToShow;

	public delegate void DisplayAction();
	public DisplayAction DisplayAsEnded;
	bool Displaying;

	void Awake() {
		StartCoroutine(BounceScale());
		Size = 0;
		SizeDestination = 0;
	}

	public void AddSpriteToQueue(Sprite sprite, float time) {
		if(SpritesToShow.Count > 0 && sprite == SpritesToShow[SpritesToShow.Count - 1]) {
			TimesToShow[TimesToShow.Count - 1] += time;
		} else {
			SpritesToShow.Add(sprite);
			TimesToShow.Add(time);
			if (! Displaying) StartCoroutine(DisplayInfos());
		}
	}

	IEnumerator DisplayInfos() {
		Displaying = true;
		int i = 0;

		// The count is read on each pass, so sprites queued while the loop runs join the same run.
		while(i < SpritesToShow.Count) {
			SizeDestination = 1;
			float InitTime = Time.time;
			SpriteDisplay.sprite = SpritesToShow[i];

			while(Time.time < InitTime + TimesToShow[i]) {
				yield return null; 
			}

			SizeDestination = 0;
			yield return new WaitForSeconds(0.25f);
			i ++;
			yield return null;
		}

		SpritesToShow.Clear();
		TimesToShow.Clear();
		Displaying = false;
		SizeDestination = 0;

		// The callback runs once and is cleared first, so it may queue the next batch or set a new one.
		if(DisplayAsEnded!=null) {
			DisplayAction Ended = DisplayAsEnded;
			DisplayAsEnded = null;
			Ended();
		}
		if(OneShot) Destroy(gameObject);
	}
}
