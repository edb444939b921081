/*
 * Shows a player level in a label and lets a parent set the depths of its background and label.
 */
using UnityEngine;

public class PlayerLevel : MonoBehaviour {
    private int _last_level = 0;
    public UILabel levelLabel;

    public int level {
        get { return _last_level; }
        set {
            // The cached value starts at 0, so setting 0 first leaves the label text untouched.
            if (value != _last_level) {
                _last_level = value;
                levelLabel.text = _last_level.ToString();
            }
        }
    }
    
    public int backgroundDepth {
        set {
            GetComponent<UIWidget>().depth = value;
        }
    }
    
    public int labelDepth {
        set {
            levelLabel.depth = value;
        }
    }
}
