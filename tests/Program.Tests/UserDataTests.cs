/*
 * Checks that per-user records outlive a restart. One start of the app sets a game's difficulty, a
 * course's last chapter and a cookie field, and saves them. A second StartApp must read the same
 * values back, and must also list a second cookie made between the starts, until that cookie is
 * deleted.
 */
using System.Linq;
using App.Dm;
using UnityEngine;
using Xunit;

public class UserDataTests
{
    [Fact]
    public void UsersCookiesAndCourseAndGameRecordsSurviveARestart()
    {
        using (var world = new ContentWorld(RuntimePlatform.WindowsEditor))
        {
            Assert.True(world.StartApp());
            CGReg.ins.WillGameStart("labirent");
            CGReg.ins.currentGameReg.diff = 3;
            CGReg.ins.WillGameExit();
            CGReg.ins.WillLmsStart("elifba");
            CGReg.ins.currentLmsReg.lastVisitedChapter = "harfler";
            CGReg.ins.WillLmsExit();
            AlcCookies.ins.GetData<AppCookieDm>().lastVisitedEbLesson = "b3";
            AlcCookies.ins.SaveAll();
            // A second user cookie made before the restart; afterwards the id list holds the
            // current user's id first and this one second.
            var other = CookieHelper.CreateNew();

            Assert.True(world.StartApp());

            Assert.Equal(3, CGReg.ins.GetGameReg("labirent").diff);
            Assert.Equal("harfler", CGReg.ins.GetLmsReg("elifba").lastVisitedChapter);
            Assert.Equal("b3", AlcCookies.ins.GetData<AppCookieDm>().lastVisitedEbLesson);
            Assert.Equal(new[] { AlcCookies.ins.userId, other.userId }, CookieHelper.GetAllCokkieId());
            Assert.Equal(other.userId, CookieHelper.GetAllCookies()[1].GetData<UserCookieDm>().userId);
            // Deleting by id leaves only the current user's id in the list.
            CookieHelper.Delete(other.userId);
            Assert.Equal(new[] { AlcCookies.ins.userId }, CookieHelper.GetAllCokkieId());
        }
    }
}
