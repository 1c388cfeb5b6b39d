/*
 * Serializable data for one character skin: visuals, name, color, prices and unlock state.
 */
using UnityEngine;
using System;

[System.Serializable]
public class CharacterSkinData 
{
	public Texture skinTexture;
	public string skinName;
	public Material charMaterial;
	public int priceStar;
	public int priceGem;
	public bool isUnlock;
	public string skinColor;
}
