using Evbetra.UfficioWeb.MobileApp.Forms.Helpers;
using Xunit;

namespace Tests;

public class UrlHelpersTests
{
    [Fact]
    public void QueryEncodesValuesAndWritesDatesInvariantly()
    {
        var query = UrlHelpers.ToQueryString(new Dictionary<string, object>
        {
            ["idDipWeb"] = 5L,
            ["dtFrom"] = new DateTime(2024, 3, 1, 0, 0, 0),
            ["text"] = "a b&c",
            ["none"] = null,
        });

        Assert.Equal("idDipWeb=5&dtFrom=2024-03-01T00%3A00%3A00&text=a%20b%26c", query);
    }
}
