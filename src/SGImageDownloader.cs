/*
 * Singleton that caches downloaded textures in memory by URL. LoadTextureFromURL assigns a cached
 * texture straight to the RawImage, or starts a WWW download coroutine. That coroutine stores the
 * texture in the cache and then hands it to the image.
 */
using UnityEngine;
using System.Collections;
using SeltaDor.RestfulClient;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

public class SGImageDownloader : SingletonMono<SGImageDownloader>
{
	private Dictionary<string, Texture2D> _mapImage;

	public Dictionary<string, Texture2D> MapImage {
		get {
			if (_mapImage == null) {
				_mapImage = new Dictionary<string, Texture2D>();
			}
			return _mapImage;

		}
	}

	/// <summary>
	/// A key whose texture is null counts as not cached.
	/// </summary>
	public bool ImageCacheExist(string url) {
		return MapImage.ContainsKey(url) && MapImage[url] != null;
	}

	public void LoadTextureFromURL (string url, RawImage uiImage, bool forceUpdateImage = false)
	{
		if (url == null) {
			return;
		}

		// forceUpdateImage bypasses the cache, downloads again and overwrites the entry.
		if (ImageCacheExist(url) && !forceUpdateImage) {
			if (uiImage != null) {
				uiImage.texture = MapImage [url];
			}
		} else {
			WWW www = new WWW (url);
			StartCoroutine (WaitReceiveImage (www, url, delegate(Texture2D tex) {
				if (uiImage != null) {
					uiImage.texture = tex;
				}
			}));
		}
	}

	public IEnumerator WaitReceiveImage(WWW www, string url, Action<Texture2D> callback) {
		yield return www;
		// On a download error the callback is not invoked, so the image keeps its current texture.
		if (www.error != null) {
			www.Dispose();
			yield break;
		}
		var texture = www.texture;
		www.Dispose();
		if (texture != null) {
			// The cache is written before the callback, so later requests for the same URL hit it.
			if (MapImage.ContainsKey(url)) {
				MapImage[url] = texture;
			} else {
				MapImage.Add(url, texture);
			}
			callback(texture);
		}
	}
}
