/*
 * Assembles a player's avatar from child prefabs: a web-loaded photo, a level badge when the level
 * is above zero, and a country flag when enabled. Each child is created once on first need and
 * reused when player is set again, with depths taken from the public fields at creation.
 */
using UnityEngine;

public class TriviaPlayerPhoto : MonoBehaviour {
    PlayerShort _player = null;    
    
    public GameObject prefabPhotoViewer;
    public GameObject prefabLevelViewer;
    public GameObject prefabFlagViewer;
    
    public int photoSpriteDepth = 20;

    public int stickersDepth = 24;
    public int stickerLabelsDepth = 35;
    
    public UIWidget photoParent;
    public UIWidget levelParent;
    public UIWidget flagParent;    
    
    public bool saveToCache = false;
    public bool showCountry = true;

    WebSprite _photo   = null;
    PlayerLevel _level = null;
    PlayerFlag _flag = null;

    public PlayerShort player {
        get { return _player; }        
        // Assigning the player rebuilds the widget at once, so saveToCache, showCountry and the
        // depth fields have to be set before it.
        set { _player = value; buildWidget(); }
    }
    
    private void buildWidget() {
        // A null player leaves every existing child as it was.
        if (_player == null) { 
            return; 
        }
        preparePhotoPlace();
        _photo.putInCache = saveToCache;
        _photo.spriteUrl = player.photo;
        // A level of zero or below creates no badge, but one made for an earlier player stays with
        // its old level.
        if (_player.level > 0) {
            prepareLevelPlace();
            _level.level = _player.level;
        }
        if (showCountry) {
            prepareFlagPlace();
            _flag.flag =_player.country;
        }
    }
    
    private void preparePhotoPlace() {
        if (_photo == null) {
            _photo = PrefabUtils.createAndPlacePrefab<WebSprite>(photoParent, prefabPhotoViewer);
            // Depths apply only when a child is first made; later field changes do not reach it.
            _photo.spriteDepth = photoSpriteDepth;
        }
    }
    
    private void prepareLevelPlace() {
        if (_level == null) {
            _level = PrefabUtils.createAndPlacePrefab<PlayerLevel>(levelParent, prefabLevelViewer);
            _level.labelDepth = stickerLabelsDepth;
            _level.backgroundDepth = stickersDepth;
        }
    }
    
    private void prepareFlagPlace() {
        if (_flag == null) {
            _flag = PrefabUtils.createAndPlacePrefab<PlayerFlag>(flagParent, prefabFlagViewer);
            _flag.depth = stickersDepth;
        }
    }
}
