using UnityEngine;
using Xunit;

// J1-J10: the loading screen, the menu and the shop.
public class MenuShopTests
{
    [Fact]
    public void LoadingScreenFillsTheBarThenLoadsTheMenu()
    {
        Play.Start("Loading", 3);
        Host.Wait(2.5f);
        var percent = Playing.Text("LoadingText");
        Assert.Matches(@"^LOADING\.\.\.\d+%$", percent);
        Host.Wait(10);
        Assert.Equal("Menu", Host.ActiveSceneName);
        Assert.Equal(0, Host.Errors);
    }
}
