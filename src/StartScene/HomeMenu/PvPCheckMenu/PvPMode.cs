/*
 * Two PvP modes; Casual is value 0 and the default.
 */
namespace StartScene.HomeMenu.PvPCheckMenu
{
    public enum PvPMode
    {
        Casual,
        Score,
    }
}
