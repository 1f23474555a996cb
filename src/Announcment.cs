// A queued in-game announcement (AnnouncmentService sorts them by type, then by value).
public struct Announcment
{
    public AnnouncmentController announcmentController;
    public AnnouncmentType announcmentType;
    public object announcmentValue;
}
