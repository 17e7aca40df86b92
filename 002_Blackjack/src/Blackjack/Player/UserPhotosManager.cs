/*
 * Lazily created singleton that loads images by URL into UI Image components. It caches the
 * resulting sprites by URL for the life of the process. RequestImage applies a cached sprite at
 * once. Otherwise it starts a download coroutine on Runner, which builds a centre-pivot sprite
 * from the texture, stores it and applies it.
 */
using Manifesto.Utils;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

namespace Blackjack.Player
{
    public sealed class UserPhotosManager
    {
        private static UserPhotosManager instance = null;

        private Dictionary<string, Sprite> spriteCache;
        
        private UserPhotosManager()
        {
            spriteCache = new Dictionary<string, Sprite>();
        }

        public static UserPhotosManager Instance
        {
            get
            {
                return instance ?? (instance = new UserPhotosManager());
            }
        }

        public void RequestImage(string image, Image img)
        {
            Debug.Log("[UserPhoto] Image: " + image);
            // A null or empty URL is ignored and leaves the image unchanged.
            if (string.IsNullOrEmpty(image))
                return;

            Sprite sprite;

            if (spriteCache.TryGetValue(image, out sprite))
            {
                Debug.Log("[UserPhoto] spriteCache!");
                SetSprite(img, sprite);
            }
            else
            {
                Debug.Log("[UserPhoto] FetchUserImage ");
                // Two requests for the same uncached URL made before the first finishes both
                // download, and the later one overwrites the cache entry.
                Runner.Instance.StartCoroutine(FetchUserImage(image, img));
            }
        }

        private IEnumerator FetchUserImage(string url, Image img)
        {
            // The using block disposes the request once it finishes; the second argument asks for
            // a non-readable texture.
            using (UnityWebRequest req = UnityWebRequestTexture.GetTexture(url, true))
            {
                yield return req.Send();

                // Only network errors take the logging branch. Otherwise the content is decoded,
                // and a null texture leaves the image untouched.
                if (req.isNetworkError)
                {
                    Debug.LogErrorFormat("Error on request to {0}:{2}{1}", req.url, req.error, Environment.NewLine);
                }
                else
                {
                    Texture2D texture = DownloadHandlerTexture.GetContent(req);

                    if (texture != null) {
                        Sprite sprite = Sprite.Create(texture, new Rect(0.0f, 0.0f, texture.width, texture.height), new Vector2(0.5f, 0.5f));
                        if (!spriteCache.ContainsKey(url))
                        {
                            spriteCache.Add(url, sprite);
                        }
                        else
                        {
                            spriteCache[url] = sprite;
                        }

                        SetSprite(img, sprite);
                    }
                }
            }
        }

        /// <summary>
        /// The Image may have been destroyed during the download; Unity's overloaded null check
        /// catches that, and the sprite is skipped.
        /// </summary>
        private static void SetSprite(Image image, Sprite sprite)
        {
            if (image != null)
            {
                image.overrideSprite = sprite;
            }
        }
    }
}
