public class Character
{
    // The character the player plays, set by CharacterInfo.Init.
    public static CharacterData Current;
}
