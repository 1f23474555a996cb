// The Facebook Open Graph stories the game can publish (OpenGraphService.OpenGraphStoryList is keyed by it).
public enum OpenGraphStoryType
{
}
