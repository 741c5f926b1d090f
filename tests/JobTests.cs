using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class JobTests
{
    static int Scene => SceneManager.GetActiveScene().buildIndex;

    [Fact]
    public void LaunchSignsInAndOpensTheMenuAfterThreeSecondsKeepingTheLaunchObjects()
    {
        Boot.Start();
        Assert.Equal(0, Scene);
        Assert.True(GoogleServicesController.instance.IsLoggedIn);
        Commands.Run("wait 2.9");
        Assert.Equal(0, Scene);
        Commands.Run("wait 0.1");
        Assert.Equal(1, Scene);
        foreach (MonoBehaviour kept in new MonoBehaviour[] { GoogleServicesController.instance, ReadFromTxt.instance, AdCont.instance, Purchaser.Instance })
            Assert.Contains(kept.gameObject, Engine.Objects);
    }
}
