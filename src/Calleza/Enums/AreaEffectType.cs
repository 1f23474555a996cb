namespace Calleza.Enums
{
	public enum AreaEffectType
	{
	}
}
