/*
 * The six question categories in the order the server and the inspector arrays use. General is
 * another name for History.
 */
public enum Category
{
    History = 0,
    Sport = 1,
    Art = 2,
    Entertainment = 3,
    Geography = 4,
    Science = 5,
    General = History,
}
