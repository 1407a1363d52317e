/*
 * Checks the game's configuration data. Every product of the payment manager has a positive
 * default price, and the starter package's price and reward group exist, with each reward an item.
 */
using System.Collections.Generic;
using Xunit;

[Collection("Running game")]
public class ConfigDataTests
{
	[Fact]
	public void EveryProductTheStoreSellsHasADefaultPriceAndAPackagesRewardsAreItems()
	{
		// The store stand-ins build their product lists from these two lookups.
		List<string> products = PaymentManager.Instance.GetProducts();
		Dictionary<string, double> prices = PaymentManager.Instance.GetDefaultPrices();
		Assert.NotEmpty(products);
		// A product with no price entry makes the dictionary's indexer throw, which fails the test
		// as well.
		Assert.All(products, product => Assert.True(prices[product] > 0));

		IAPPackageInfo package = ConfigManager.inst.DB_IAPPackage.Get("package_starter");
		Assert.NotNull(ConfigManager.inst.DB_IAPPrice.Get(package.pay_id));
		List<Reward.RewardsValuePair> rewards = ConfigManager.inst.DB_IAPRewards.Get(package.reward_group_id).GetRewards();
		Assert.NotEmpty(rewards);
		Assert.All(rewards, reward => Assert.NotNull(ConfigManager.inst.DB_Items.GetItem(reward.internalID)));
	}
}
