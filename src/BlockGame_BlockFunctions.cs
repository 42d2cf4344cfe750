/*
 * Shared singleton that writes tint colors and the color-blind stripe pattern into a block's
 * material. It works from the block type, the color index and the game data. Plain pieces take
 * three palette colors through the piece color indices. Elements take per-channel element colors.
 * Only plain pieces get the color-blind pattern. Both methods use the board manager's element
 * start index to tell pieces from elements.
 */
using UnityEngine;

public class BlockGame_BlockFunctions : Singleton<BlockGame_BlockFunctions> 
{
    /// <summary>
    /// Scratch vectors reused across calls. SetVector receives a copy because Vector4 is a struct,
    /// so reuse does not disturb materials already set.
    /// </summary>
    private Vector4 colorBlindAtlas = new Vector4(0.0f, 0.0f, 0.0f, 0.0f);
	private Vector4 colorBlindScale = new Vector4(0.0f, 0.0f, 0.0f, 0.0f);

    public void TintBlockOrElementMaterial(Material material, int newType, int blockColorIndex)
    {
        var gameData = MonoBehaviourSingleton<BlockGame_GameManager>.Instance.gameData;
        //Set sprite and color
        if(newType < MonoBehaviourSingleton<BlockGame_BoardManager>.Instance.GetElementStartIndex() && gameData.gamePieces.tintable)
        {
		    // colorIndices[blockColorIndex] holds three palette indices, one for each of the red,
		    // green and blue tint channels.
		    Color color = gameData.palette.pieceColors[(int)gameData.gamePieces.colorIndices[blockColorIndex].x];
	        material.SetColor("_ColorRedTint", color);

            color = gameData.palette.pieceColors[(int)gameData.gamePieces.colorIndices[blockColorIndex].y];
            material.SetColor("_ColorGreenTint",  color);

            color = gameData.palette.pieceColors[(int)gameData.gamePieces.colorIndices[blockColorIndex].z];
            material.SetColor("_ColorBlueTint",  color);
        }
        else if(newType >= MonoBehaviourSingleton<BlockGame_BoardManager>.Instance.GetElementStartIndex())
        {
            if(MonoBehaviourSingleton<BlockGame_GameManager>.Instance.gameData.gameElements.tintable)
            {
                int elementIndex = newType - MonoBehaviourSingleton<BlockGame_BoardManager>.Instance.GetElementStartIndex();
                var finalColor = (int)gameData.gameElements.elementColors[elementIndex].x;
                // Per channel, -1 leaves the tint unchanged and -2 uses
                // pieceColors[blockColorIndex]. Any other value indexes elementColors. Example:
                // channels (3, -2, -1) with color index 2 give red from elementColors[3], green
                // from pieceColors[2], and blue unchanged.
                if(finalColor != -1)
                {
                    Color color = finalColor == -2 ? gameData.palette.pieceColors[blockColorIndex] : gameData.palette.elementColors[finalColor];
                    material.SetColor("_ColorRedTint", color);    
                }

                finalColor = (int)gameData.gameElements.elementColors[elementIndex].y;
                if(finalColor != -1)
                {    
                    Color color = finalColor == -2 ? gameData.palette.pieceColors[blockColorIndex] : gameData.palette.elementColors[finalColor];
                    material.SetColor("_ColorGreenTint", color);
                }
                
                finalColor = (int)gameData.gameElements.elementColors[elementIndex].z;
                if(finalColor != -1)
                {
                    Color color = finalColor == -2 ? gameData.palette.pieceColors[blockColorIndex] : gameData.palette.elementColors[finalColor];
                    material.SetColor("_ColorBlueTint", color);
                }
            }
        }    
    }

    public void SetColorBlindTexture(int blockType, int blockColorIndex, Material material)
    {
        var gameData = MonoBehaviourSingleton<BlockGame_GameManager>.Instance.gameData;
        // The pattern applies only to plain pieces, and only when color-blind data exists.
        if(blockType < MonoBehaviourSingleton<BlockGame_BoardManager>.Instance.GetElementStartIndex() && gameData.colorBlind != null)
        {
            material.SetTexture("_PatternTex", gameData.colorBlind.sprites[blockColorIndex].texture);
            // The atlas vector packs this color's tile (color index, 0) with the atlas tile
            // counts.
            colorBlindAtlas.x = blockColorIndex;
            colorBlindAtlas.y = 0.0f;
            colorBlindAtlas.z = gameData.colorBlind.atlas.x;
            colorBlindAtlas.w = gameData.colorBlind.atlas.y;
            // The scaling vector packs the pattern scale with the per-piece offset.
            colorBlindScale.x = gameData.colorBlind.scale.x;
            colorBlindScale.y = gameData.colorBlind.scale.y;
            colorBlindScale.z = gameData.gamePieces.colorBlindOffset.x;
            colorBlindScale.w = gameData.gamePieces.colorBlindOffset.y;
            material.SetVector("_PatternAtlasTiles", colorBlindAtlas);
            material.SetVector("_Scaling", colorBlindScale);
        }
        else
        {
            // Sending -1 in every component marks the material as having no pattern tile.
            colorBlindAtlas.x = -1.0f;
            colorBlindAtlas.y = -1.0f;
            colorBlindAtlas.z = -1.0f;
            colorBlindAtlas.w = -1.0f;
            material.SetVector("_PatternAtlasTiles", colorBlindAtlas);
        }
		// Runs on every call. The value depends only on gamePieces.tintable, even for elements.
		float tint = gameData.gamePieces.tintable ? 1.0f : 0.0f;
		material.SetFloat("_Tint", tint);
    }
}
