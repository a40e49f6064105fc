// Which tabs the brand's game list shows (BrandData.gamelisttype).
public enum GameListMenuType
{
	NearbyPopular,
	ProfessionalCommunity,
	Custom
}
