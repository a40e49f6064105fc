// Which default story board colour forcedefaultgametextcolor applies.
public enum DefaultGameColors
{
	defaulttitlecolor,
	defaulttextcolor
}
