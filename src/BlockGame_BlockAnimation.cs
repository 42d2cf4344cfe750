using UnityEngine;

public class BlockGame_BlockAnimation : MonoBehaviour 
{
	public BlockGame_Block block;

	// Use this for initialization
	void Start () 
	{
		
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}

    /// <summary>
    /// Called by an animation event at the end of the removal clip, which lets the board move past
    /// waiting on this block.
    /// </summary>
    public void AnimationDone()
    {
        block.FinishedRemoveAnimation();
    }
}
