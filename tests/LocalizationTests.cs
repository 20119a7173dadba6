using Assets.SimpleLocalization;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class LocalizationTests
{
    [Fact]
    public void LocalizeFillsTheArgumentsFromTheCsv()
    {
        Assert.Equal("Runs: 2, best floor: 3, best score: 40", LocalizationManager.Localize("journal_common_progress", "2", "3", "40"));
    }
}
