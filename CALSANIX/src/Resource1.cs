/*
 * Builds the ResourceManager for this assembly's Resource1 strings on first use and returns that
 * same one afterwards.
 */
using System.Resources;

/// <summary>The strings of Resource1.resx.</summary>
internal static class Resource1
{
    private static ResourceManager resourceManager;

    internal static ResourceManager ResourceManager
    {
        get
        {
            if (resourceManager == null)
                resourceManager = new ResourceManager("Resource1", typeof(Resource1).Assembly);
            return resourceManager;
        }
    }
}
