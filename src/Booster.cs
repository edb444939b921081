/*
 * The six boosters, numbered as the server numbers them (BoosterManager maps them one to one).
 * Bomb, DoubleChance, ExtraTime and SkipQuestion work on a question; the two box boosters in the
 * box scene.
 */
public enum Booster
{
    Bomb = 0,
    DoubleChance = 1,
    ExtraTime = 2,
    SkipQuestion = 3,
    Box_King_Boxes = 4,
    Box_X_Ray = 5,
}
