namespace Calleza.Models.Definitions
{
    public interface IShopItemView
    {
    }
}
