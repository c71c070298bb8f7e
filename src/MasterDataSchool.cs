/// <summary>
/// Plain data record for a school, defaulting to id 1 and a fixed name.
/// </summary>
public class MasterDataSchool
{
	public int			id			= 1;
	public string		name		= "烏野高校";
	public string		shortName	= null;
	public int			colorHue	= 0;
}
