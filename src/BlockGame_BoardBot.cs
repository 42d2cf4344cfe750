/*
 * Generates test boards from a run of seeds, measures each one and uploads the measurements to a
 * web endpoint. Each measurement reads the board manager singleton's current level and grid, so
 * AddBotBoardData must follow a board generation. BotRunBoardChecker queues maxBoardSeeds boards
 * and then starts one upload coroutine, which posts queued entries one at a time and chains itself
 * after each success. The context-menu methods run from the component's Inspector menu; the show
 * methods only log a board instead of queuing it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Networking;

public class BlockGame_BoardBot : MonoBehaviour {
    /// <summary>
    /// Number of consecutive seeds BotRunBoardChecker tests: with startBoardSeed 0 and a value of
    /// 10 it tests seeds 0 to 9.
    /// </summary>
    public int maxBoardSeeds = 10;
    /// <summary>
    /// Measurements waiting for upload, in first-in first-out order; filled by AddBotBoardData and
    /// drained one entry per request by UploadBotBoardData.
    /// </summary>
    public Queue<BotBoardData> botBoardData = new Queue<BotBoardData>();

    public int startBoardSeed = 0;
    public int currentBoardSeed = 0;

    // Use this for initialization
    void Start ()
    {
		
	}
	
	// Update is called once per frame
	void Update ()
    {
		
	}

    /// <summary>
    /// Snapshots whatever board the manager currently holds, so it must run after
    /// TestGenerateBoard; it only queues and does not send.
    /// </summary>
    public void AddBotBoardData()
    {
        BlockGame_LevelData currentLevel = MonoBehaviourSingleton<BlockGame_BoardManager>.Instance.currentLevel;

        BotBoardData thisBotBoardData = new BotBoardData();
        thisBotBoardData.boardSeed = currentLevel.boardSeed;
        thisBotBoardData.boardType = (int)currentLevel.boardType;
        thisBotBoardData.percentFull = GetPercentFull();
        thisBotBoardData.boardHash = GetBoardHash();

        botBoardData.Enqueue(thisBotBoardData);
    }

    public int GetPercentFull()
    {
        int totalBlocks = MonoBehaviourSingleton<BlockGame_BoardManager>.Instance.blocksWide * MonoBehaviourSingleton<BlockGame_BoardManager>.Instance.blocksHigh;
        int fullBlocks = 0;
        for(int i = 0, imax = MonoBehaviourSingleton<BlockGame_BoardManager>.Instance.blocksWide; i < imax; i++)
        {
            for(int j = 0, jmax = MonoBehaviourSingleton<BlockGame_BoardManager>.Instance.blocksHigh; j < jmax; j++)
            {
                if(MonoBehaviourSingleton<BlockGame_BoardManager>.Instance.IsValidBlock(i,j))
                {
                    fullBlocks++;
                }
            }
        }
        // The integer division truncates before FloorToInt sees the value: 37 valid cells of 64
        // gives 3700 / 64 = 57. The board needs at least one cell, or the division throws.
        return (Mathf.FloorToInt(fullBlocks * 100 / totalBlocks));
    }

    // 1 = streak of valid blocks
    // 0 = streak of other blocks
    public string GetBoardHash()
    {
        // Run-length encodes the grid column by column as alternating kind,length pairs. The
        // counters are never reset per column, so runs carry across column boundaries. A column of
        // valid, valid, empty, valid gives 1,2,0,1,1,1, and a board with no cells gives an empty
        // string.
        string boardHash = "";
        int blockStreak = 0;
        int nonBlockStreak = 0;
        for(int i = 0, imax = MonoBehaviourSingleton<BlockGame_BoardManager>.Instance.blocksWide; i < imax; i++)
        {
            for(int j = 0, jmax = MonoBehaviourSingleton<BlockGame_BoardManager>.Instance.blocksHigh; j < jmax; j++)
            {
                if(MonoBehaviourSingleton<BlockGame_BoardManager>.Instance.IsValidBlock(i, j))
                {
                    if(blockStreak == 0 && nonBlockStreak > 0)       // new streak
                    {
                        boardHash += "0," + nonBlockStreak + ",";
                        nonBlockStreak = 0;
                    }
                    blockStreak++;
                }
                else
                {
                    if(nonBlockStreak == 0 && blockStreak > 0)       // new streak
                    {
                        boardHash += "1," + blockStreak + ",";
                        blockStreak = 0;
                    }
                    nonBlockStreak++;
                }
            }
        }

        // end of board, so now finish off the hash
        if(blockStreak > 0)
        {
            // The last run is written only here, and it has no trailing comma, unlike the pairs
            // appended inside the loop.
            boardHash += ("1," + blockStreak);
        }
        else if(nonBlockStreak > 0)
        {
            boardHash += ("0," + nonBlockStreak);
        }

        return boardHash;
    }

    public void SendBotBoardDataToServer()
    {
        StartCoroutine(UploadBotBoardData());
    }

    /// <summary>
    /// Sends one queued entry per call; the yield spreads the request across frames, and the using
    /// block disposes it once it finishes.
    /// </summary>
    IEnumerator UploadBotBoardData()
    {
        if (botBoardData.Count > 0)
        {
            BotBoardData botData = botBoardData.Dequeue();

            WWWForm form = new WWWForm();
            form.AddField("BoardSeed", botData.boardSeed);
            form.AddField("BoardType", botData.boardType);
            form.AddField("PercentFull", botData.percentFull);
            form.AddField("BoardHash", botData.boardHash);
            Debug.LogFormat("BotBoardData sending boardSeed {0} boardType {1} percentFull {2} boardHash {3}", botData.boardSeed, botData.boardType, botData.percentFull, botData.boardHash);

            using (UnityWebRequest www = UnityWebRequest.Post("http://boardstats.example/botboard.php", form))
            {
                yield return www.Send();

                // On a network or HTTP error the chain stops: the dequeued entry is not put back,
                // and the rest wait for the next SendBotBoardDataToServer call.
                if (www.isNetworkError || www.isHttpError)
                {
                    Debug.Log(www.error);
                }
                else
                {
                    Debug.LogFormat("Form upload complete! {0}", botBoardData.Count);
                    if (botBoardData.Count > 0)
                    {
                        // Each success starts a fresh coroutine for the next entry, so entries go
                        // out strictly one after another.
                        StartCoroutine(UploadBotBoardData());
                    }
                }
            }
        }
    }

    [ContextMenu("BotRunBoardChecker")]
    public void BotRunBoardChecker()
    {
        currentBoardSeed = startBoardSeed;
        while(currentBoardSeed < (startBoardSeed + maxBoardSeeds))
        {
            MonoBehaviourSingleton<BlockGame_BoardManager>.Instance.TestGenerateBoard(currentBoardSeed, 0, 3);        // small
            AddBotBoardData();
            currentBoardSeed++;                                   // test each board
        }
        SendBotBoardDataToServer();
    }

    [ContextMenu("Bot Show Board")]
    public void BotShowBoard()
    {
        MonoBehaviourSingleton<BlockGame_BoardManager>.Instance.TestGenerateBoard(currentBoardSeed, 0, 3);        // small
        BlockGame_LevelData currentLevel = MonoBehaviourSingleton<BlockGame_BoardManager>.Instance.currentLevel;
        Debug.LogFormat("BotShowBoard boardSeed {0} boardType {1} percentFull {2} boardHash {3}", currentLevel.boardSeed, currentLevel.boardType, GetPercentFull(), GetBoardHash());
    }

    [ContextMenu("Bot Show Next Board")]
    public void BotShowNextBoard()
    {
        // Advances first, so repeated calls step through the seeds after the one last shown or
        // checked.
        currentBoardSeed++;
        MonoBehaviourSingleton<BlockGame_BoardManager>.Instance.TestGenerateBoard(currentBoardSeed, 0, 3);        // small
        BlockGame_LevelData currentLevel = MonoBehaviourSingleton<BlockGame_BoardManager>.Instance.currentLevel;
        Debug.LogFormat("BotShowBoard boardSeed {0} boardType {1} percentFull {2} boardHash {3}", currentLevel.boardSeed, currentLevel.boardType, GetPercentFull(), GetBoardHash());
    }
}

public class BotBoardData
{
    public int boardSeed = 0;
    public int boardType = 0;
    public int percentFull = 0;
    public string boardHash = "";
}
