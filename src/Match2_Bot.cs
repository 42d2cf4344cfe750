/// <summary>
/// Declares no members of its own; all behavior comes from BlockGame_Bot.
/// </summary>
public class Match2_Bot : BlockGame_Bot
{
}
