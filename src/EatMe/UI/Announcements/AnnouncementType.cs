namespace EatMe.UI.Announcements {
    public enum AnnouncementType {
        FISH_NOT_OWNED,
        EVOLUTION_NOT_OWNED,
        SKIN_ALREADY_OWNED
    }
}
