/*
 * Fills its Icon with a member's portrait, title, name, site, starting troops and killed troops.
 */
using UnityEngine;

public class MemberInfoItem : MonoBehaviour {
	public Icon icon;
	public void SeedData(MemberDetail d) {
		icon.SetData("Texture/Hero/Portrait_Icon/player_portrait_icon_" + d.portrait, d.icon, d.lord_title, new string[]{
			d.fullname,
			d.site,
			d.start_troops.ToString(),
			d.kill_troops.ToString(),
		});
	}

}
