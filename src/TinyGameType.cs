/*
 * The mini-games of the playground; TTPlaygroundController keeps the one being played.
 */
public enum TinyGameType
{
    LinkUp,
    Zuma,
    Klotski,
    Watermelon
}
