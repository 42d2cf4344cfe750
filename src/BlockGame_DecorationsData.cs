/*
 * Holds eleven decoration sprite sets and maps an integer decoration index from 0 to 10 onto one
 * of them. GetSprite first asks GetSpriteLength for the chosen set's size and only reads from the
 * array when the requested sprite index is below that size; otherwise it returns null.
 */
using UnityEngine;

[CreateAssetMenu (fileName = "Data", menuName = "BlockGame/Decorations Data", order = 1)]
public class BlockGame_DecorationsData : ScriptableObject {
	[Header ("Decoration Sprites")]
	public Sprite[] bigSprites1;
	public Sprite[] bigSprites2;
	public Sprite[] bigSprites3;
	public Sprite[] smallSprites1;
	public Sprite[] smallSprites2;
	public Sprite[] smallSprites3;
	public Sprite[] smallSprites4;
	public Sprite[] smallSprites5;
	public Sprite[] smallSprites6;
	public Sprite[] cloudSprites1;
	public Sprite[] cloudSprites2;

	/// <summary>
	/// Any decorationIndex outside 0 to 10 falls to the default case and returns 0, which makes
	/// GetSprite return null for it.
	/// </summary>
	public int GetSpriteLength(int decorationIndex) {
		int length = 0;
		
		// This case order has to match the one in GetSprite, because that method's bounds check
		// relies on the same index naming the same array.
		switch (decorationIndex) {
			case 0:	// big 1
				length = bigSprites1.Length;
			break;
			case 1:	// big 2
				length = bigSprites2.Length;
			break;
			case 2:	// big 3
				length = bigSprites3.Length;
			break;
			case 3:	// small 1
				length = smallSprites1.Length;
			break;
			case 4:	// small 2
				length = smallSprites2.Length;
			break;
			case 5:	// small 3
				length = smallSprites3.Length;
			break;
			case 6:	// small 4
				length = smallSprites4.Length;
			break;
			case 7:	// small 5
				length = smallSprites5.Length;
			break;
			case 8:	// small 6
				length = smallSprites6.Length;
			break;
			case 9:	// cloud1
				length = cloudSprites1.Length;
			break;
			case 10:	// cloud2
				length = cloudSprites2.Length;
			break;
			default:
			break;
		}

		return length;
	}

	public Sprite GetSprite(int decorationIndex, int spriteIndex) {
		Sprite sprite = null;

		// Example: with three sprites in bigSprites2, decorationIndex 1 and spriteIndex 3 gives 3
		// > 3, which is false, so no array is read and null is returned.
		if (GetSpriteLength(decorationIndex) > spriteIndex) {
			switch (decorationIndex) {
				case 0:	// big 1
					sprite = bigSprites1[spriteIndex];
				break;
				case 1:	// big 2
					sprite = bigSprites2[spriteIndex];
				break;
				case 2:	// big 3
					sprite = bigSprites3[spriteIndex];
				break;
				case 3:	// small 1
					sprite = smallSprites1[spriteIndex];
				break;
				case 4:	// small 2
					sprite = smallSprites2[spriteIndex];
				break;
				case 5:	// small 3
					sprite = smallSprites3[spriteIndex];
				break;
				case 6:	// small 4
					sprite = smallSprites4[spriteIndex];
				break;
				case 7:	// small 5
					sprite = smallSprites5[spriteIndex];
				break;
				case 8:	// small 6
					sprite = smallSprites6[spriteIndex];
				break;
				case 9:	// cloud1
					sprite = cloudSprites1[spriteIndex];
				break;
				case 10:	// cloud2
					sprite = cloudSprites2[spriteIndex];
				break;
				default:
				break;
			}
		}
		return sprite;
	}
}
