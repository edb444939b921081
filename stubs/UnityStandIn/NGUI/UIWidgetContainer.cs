// Stand-in for NGUI's UIWidgetContainer: the common base of NGUI's interactive and layout scripts
// (buttons, toggles, progress bars, grids and tables).
using UnityEngine;

public class UIWidgetContainer : MonoBehaviour {
}
