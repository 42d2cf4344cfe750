/// <summary>
/// An empty board tree type, plus a node type holding an array of game boards.
/// </summary>
public class RushHour_GameBoardTree
{
}

public class RushHour_GameBoardNode
{
    public RushHour_GameBoard[] nodes;
}
