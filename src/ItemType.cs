/// <summary>
/// The item numbers ItemController.GiveItems takes.
/// </summary>
public enum ItemType
{
    IN_GAME_BOMB = 0,
    IN_GAME_HEART = 1
}
