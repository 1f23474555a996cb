namespace EatMe.Layering
{
	// Sorting layer names (ControllerLayer writes the name to its renderers).
	public enum RenderingLayer
	{
		Default
	}
}
