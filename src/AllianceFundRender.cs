/*
 * Shows an alliance fund amount: FeedData stores the count, and UpdateUI loads the fund texture
 * into fundImage and prints the count as plain digits.
 */
using UnityEngine;

public class AllianceFundRender : MonoBehaviour
{
	private int count;
	
	// Widgets Reference
	public UITexture fundImage;
	public UILabel fundCount;
	
	public void FeedData(int count)
	{
		this.count           = count;
		
		this.UpdateUI();
	}
	
	private void UpdateUI()
	{
		BuilderFactory.Instance.HandyBuild (this.fundImage, 
		                                    "Texture/Alliance/alliance_fund",
		                                    null,
		                                    true,
		                                    false,
		                                    string.Empty);
		
		this.fundCount.text   = count.ToString();
	}
}
