/*
 * Serializable group of caption and value labels that PlayerProfileDlgDetail fills with the viewed
 * player's name, alliance, kingdom, group, motto, power and kills.
 */
using UnityEngine;

[System.Serializable]
public class PlayerProfileInfo {
	public UILabel name;
	public UILabel nameValue;

	public UILabel alliance;
	public UILabel allianceValue;

	public UILabel kiongdom;
	public UILabel kingdomValue;

	public UILabel group;
	public UILabel groupValue;

	public UILabel motto;
	public UILabel mottoValue;

    public UILabel power;
    public UILabel powerValue;

	public UILabel kill;
	public UILabel killValue;
}
