/*
 * One buyable level of an upgrade: the buy button's text, its diamond price and the amounts the
 * upgrade gives once this level is bought. A new one (all zero) stands for "nothing bought".
 */
using UnityEngine;

[System.Serializable]
public class UpgradeBasicInfo
{
    [SerializeField] private string _UpgradeButtonDescription;
    [SerializeField] private int _DiamondCost;
    [SerializeField] private float _UpgradeAmountFloat;
    [SerializeField] private int _UpgradeAmountInt;

    public string UpgradeButtonDescription { get { return _UpgradeButtonDescription; } }
    public int DiamondCost { get { return _DiamondCost; } }
    public float UpgradeAmountFloat { get { return _UpgradeAmountFloat; } }
    public int UpgradeAmountInt { get { return _UpgradeAmountInt; } }
}
