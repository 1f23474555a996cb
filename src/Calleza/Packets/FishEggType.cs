namespace Calleza.Packets {
    public enum FishEggType {
        REGULAR_POO,
        POO_II,
        EXPLOSION,
        EXPLOSION_II,
        HOOK,
        SHADOW,
        BOMB,
        SMOKE
    }
}
