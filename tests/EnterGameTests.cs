/*
 * Checks the state the shared start-up leaves behind after the welcome button, and that role
 * loading still copes with a saved card whose detail is NULL.
 */
using Xunit;

public class EnterGameTests : GameTest
{
    [Fact]
    public void WelcomeButtonLoadsPlayerAndShowsHome()
    {
        Assert.False(scene.init.welcome.activeSelf);
        Assert.True(scene.init.panel_main.activeInHierarchy);
        Assert.Contains("Canvas/home_top/_user: test_1", Screen());
        Assert.Equal("1", Saved(BeanPlayer.NameDB, "select count(*) from origin_sds"));
        Assert.Same(AudioController.Get().mainBg, AudioController.Get().bgmPlayer.clip);
        Assert.True(AudioController.Get().bgmPlayer.isPlaying);

        DBManager.Get().GetDB(BeanPlayer.NameDB).ExecuteUpdate("update origin_sds set detail=NULL"); // a NULL column is skipped
        // Reloads the role lists from the database so the changed row is read.
        RoleManager.Init();
        Assert.Single(RoleManager.ArrayFree);
    }
}
