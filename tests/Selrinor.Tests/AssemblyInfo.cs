using Xunit;

// The app tests share one started app (ViewModelLocator, DependencyService, Application.Current
// are process-wide), so tests run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Selrinor.Tests
{
    /// <summary>
    /// The one collection every test class joins.
    /// </summary>
    [CollectionDefinition("App")]
    public class AppCollection
    {
    }
}
