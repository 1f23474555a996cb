namespace EatMe.DeathEffect
{
    public class DeathData
    {
        public long id;
    }
}
