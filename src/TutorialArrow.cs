/*
 * The arrow that points a first-time player at the button to press next.
 */
using UnityEngine;

public class TutorialArrow : MonoBehaviour
{
}
