/*
 * Plain data holders: a key/value cell, and an item carrying three such cells.
 */
using UnityEngine;

public class IAPPackagePurchaseBICell
{
    public string key;
    public string value;
}

public class IAPPackagePurchaseBIItem
{
	public IAPPackagePurchaseBICell d_c1;
	public IAPPackagePurchaseBICell d_c2;
	public IAPPackagePurchaseBICell d_c3;
}
