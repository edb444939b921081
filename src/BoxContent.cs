/*
 * What a box of the board holds (from its letter), and which content and background pictures
 * it shows; the picture values index the box's sprite lists.
 */
public enum BoxContent
{
    Question,
    Crown,
    TwoQuestionsToCrown,
    TwoQuestions,
    TimeAttack3,
}

public enum BoxContentImage
{
    Question0,
    Question1,
    Crown,
    Hero0,
    Hero1,
    Hero2,
}

public enum BoxBackgroundImage
{
    Background0,
    Background1,
    Background2,
}
