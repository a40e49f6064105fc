// Whether a date picker is up: the sliders and the map ignore touches while it is.
public static class SNAILRUSHDATEPICKER
{
	public static bool DatePicker = false;
}
