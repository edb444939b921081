/*
 * Loads a sprite from a URL into a 2D sprite widget and shares each download between all users of
 * the same URL through a static cache of reference-counted entries. Setting spriteUrl clears the
 * widget and retains the URL's entry; when the texture is ready the callback fills the widget and
 * releases it. An entry with no references drops its texture after five seconds unless it was
 * marked for caching, and preloadImage fetches a URL ahead of time and keeps it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WebSprite : MonoBehaviour {
    public UI2DSprite showSpriteAt;
    public bool putInCache = false;
    public UIButton button;
    
    private string _url;
    public string defaultUrl;

    /// <summary>
    /// Shared per-URL state: the downloaded sprite, callbacks waiting for it and a count of pending
    /// users.
    /// </summary>
    private class Pointer {
        int _refs = 0;

        string _url;
        bool _is_loading = false;
        /// <summary>
        /// Set when the entry is cleaned up mid-download so the finished download does not store
        /// its result.
        /// </summary>
        bool _cancel_download = false;
        Sprite _texture = null;
        /// <summary>
        /// Set by putToCache; once true, dropping to zero references never clears the texture.
        /// </summary>
        bool _allowNoRefs = false;
        List<CallbackVoid> _waiting_list = new List<CallbackVoid>();

        public Pointer(string url) {
            _url = url;
        }
        
        public Sprite texture { get { return _texture; } }

        void cleanUp() {
            _waiting_list.Clear();
            _texture = null;
            if (_is_loading) {
                _cancel_download = true;
            }
        }
        
        /// <summary>
        /// On failure the warning is logged and waiting callbacks are dropped without being called.
        /// </summary>
        IEnumerator downloadTexture() {    
            _is_loading = true;
            
            WWW pic = new WWW(_url); 
            yield return pic;
            _is_loading = false;
            if (pic.error == null) {
                Texture2D texture = pic.texture;
                if (texture != null && !_cancel_download) {
                    var sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
                    if (sprite != null) {
                        _texture = sprite;
                        for(int i = 0; i < _waiting_list.Count; i++) {
                            _waiting_list[i]();
                        }
                    }
                }
            } else {
                Debug.LogWarning("Download failed " + pic.error);
            }
            // The list is cleared on every path, so each callback runs at most once.
            _waiting_list.Clear();
        }
        
        /// <summary>
        /// The count never goes below zero.
        /// </summary>
        public void release() {
            if (_refs > 0) {
                _refs--;
            }
            if (!_allowNoRefs && _refs == 0) {
                EachSecond.startCoroutine(waitUntilDestroy());
            }
        }
        
        /// <summary>
        /// A retain within the five seconds raises the count again, so the texture survives.
        /// </summary>
        IEnumerator waitUntilDestroy() {
            yield return new WaitForSeconds(5);
            if (_refs == 0) {
                cleanUp();
            }
        }

        public void putToCache() {
            _allowNoRefs = true;
        }

        /// <summary>
        /// With a ready texture the callback runs at once; otherwise it waits, and only one
        /// download runs however many callers wait.
        /// </summary>
        public void retain(CallbackVoid callback) {
            _refs++;
            if (_texture != null) {
                callback();
                return;
            }
            // A new retain undoes a pending cancel so a running download can still store its
            // result.
            _cancel_download = false;
            _waiting_list.Add(callback);
            if (!_is_loading) {                
                _is_loading = true;
                EachSecond.startCoroutine(downloadTexture());
            }
        }
    }
    
    /// <summary>
    /// Entries are created on first use of a URL and stay in this map.
    /// </summary>
    static Dictionary<string, Pointer> _cache = new Dictionary<string, Pointer>();
    static Pointer getUrlPointer(string url) {
        if (!_cache.ContainsKey(url)) {
            _cache[url] = new Pointer(url);
        }
        return _cache[url];
    }
    
    void Start() {
        if(defaultUrl != null && defaultUrl.Length > 0)
            spriteUrl = defaultUrl;
    }

    public int spriteDepth {
        set {
            showSpriteAt.depth = value;
        }
    }
    
    public string spriteUrl {
        get { return _url; }
        set { 
            if (_url != value) {
                _url = value;
                Pointer ptr = getUrlPointer(_url);
                if (putInCache) {
                    ptr.putToCache();
                }
                // The old picture is cleared right away so it never shows under the new URL.
                showSpriteAt.sprite2D = null;
                ptr.retain(() => {
                    // If the URL changed before this download finished, the pointer no longer
                    // matches and the stale texture is not applied.
                    if (ptr.texture != null && showSpriteAt != null && ptr == getUrlPointer(_url)) {
                        showSpriteAt.sprite2D = ptr.texture;
                        if(button != null)
                            button.normalSprite2D = ptr.texture;
                    }
                    // The reference is held only until the texture is applied, after which the
                    // entry may expire unless cached.
                    ptr.release();
                });
            }
        }
    }
    
    /// <summary>
    /// Marks the URL for caching first so the texture stays after this retain is released.
    /// </summary>
    static public void preloadImage(string url) {
        Pointer ptr = getUrlPointer(url);
        ptr.putToCache();
        ptr.retain(() => {
            ptr.release();
        });
    }    
}
