/*
 * Holds a reward's sprite and quantity as two public, unvalidated fields.
 */
using UnityEngine;
using UnityEngine.UI;

public class GachaReward 
{
    public Sprite icon; 
    public int amount;
}
