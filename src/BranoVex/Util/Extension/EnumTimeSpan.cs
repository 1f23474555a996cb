using System;

namespace BranoVex.Util.Extension
{
	[Flags]
	public enum EnumTimeSpan
	{
		DAYS = 1,
		HOURS = 2,
		MINUTES = 4,
		SECONDS = 8
	}
}
