// Stand-in for the Adjust attribution SDK: AdjustAttribution, where the install came from.
namespace com.adjust.sdk
{
	public class AdjustAttribution
	{
		public string network;
		public string campaign;
		public string adgroup;
		public string creative;
	}
}
