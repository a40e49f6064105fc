// Which brand colour LoadBrandColor applies.
public enum BrandColorType
{
	fontcolor,
	buttongreencolor,
	buttonbluecolor,
	brandcolor,
	normalbuttontext,
	unselectedbuttontext,
	gamelistbgcolor,
	gamelisttextcolor,
	gamelistgitlebarcolor
}
