/*
 * How a tutorial ended, as the statistics providers report it.
 */
public enum TutorialState
{
    Complete,
    Skipped,
}
