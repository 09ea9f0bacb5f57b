/*
 * Checks the maintenance, login-change, restore-key and call-status commands against dev2. xUnit
 * builds a new instance for each test, so each test starts with a fresh login. Tests that change
 * the login put admin/admin back, because every later Login() depends on it.
 */
using Xunit;
using static Config.CommandClass;
using static Config.Tests.Devices;

namespace Config.Tests
{
    [Collection("devices")]
    public class MaintenanceTests
    {
        private readonly string token = Login();

        private static CommandMaintainPayload Change(string username, string password, string newUsername, string newPassword)
        {
            return new CommandMaintainPayload { username = username, password = password, new_username = newUsername, new_password = newPassword };
        }

        [Fact]
        public void RestoreAndDefaultBringBackFactorySettingsAndResetDropsTheToken()
        {
            CommandAudioPayload audio = new CommandAudioPayload { audio_gain_offset = 7 };
            Assert.Equal(0, postAudio(Unicast, Ip, Id, token, audio));
            // Restore and default both bring back factory settings, where audio_gain_offset is 0,
            // yet keep the token. So the 7 posted before each one reads back as 0.
            Assert.True(setParamRestore(Unicast, Ip, Id, token));
            Assert.Equal(0, getAudio(Unicast, Ip, Id, token).audio_gain_offset);
            Assert.Equal(0, postAudio(Unicast, Ip, Id, token, audio));
            Assert.True(setParamDefault(Unicast, Ip, Id, token));
            Assert.Equal(0, getAudio(Unicast, Ip, Id, token).audio_gain_offset);
            Assert.True(setParamReset(Unicast, Ip, Id, token));
            // Reset drops the token, so the same token now gets null. Later tests are unaffected
            // because each logs in again.
            Assert.Null(getAudio(Unicast, Ip, Id, token));
        }

        [Fact]
        public void DiskFormat() => Assert.Equal(200, setDiskFormat(Unicast, Ip, Id, token));

        [Fact]
        public void TestEchoesTheId() => Assert.Equal(Id, setTest(Unicast, Ip, Id, token));

        [Fact]
        public void MaintainChangesTheLoginOnlyWithTheRightOldPassword()
        {
            Assert.False(setMaintain(Unicast, Ip, Id, token, Change("admin", "wrong", "operator", "secret")));
            // Login() here replaces the device's single token, so the token field is no longer
            // accepted after this line.
            Assert.True(setMaintain(Unicast, Ip, Id, Login(), Change("admin", "admin", "operator", "secret")));
            Assert.Null(Login());
            // If any assertion before this line fails, the login stays operator/secret and every
            // later test's Login() gives null.
            Assert.True(setMaintain(Unicast, Ip, Id, Login("operator", "secret"), Change("operator", "secret", "admin", "admin")));
        }

        [Fact]
        public void RestoreKeyBringsBackTheFactoryLogin()
        {
            Assert.True(setMaintain(Unicast, Ip, Id, token, Change("admin", "admin", "operator", "secret")));
            // A wrong key gives 0 where the right one gives 200 below, and it leaves the operator
            // login in place.
            Assert.Equal(0, postRestoreKey(Unicast, Ip, Id, "wrong"));
            Assert.Null(Login());
            // getRestoreKey needs no token, and each call issues a new key, so the key is fetched
            // right before it is posted. Posting it puts back admin/admin.
            Assert.Equal(200, postRestoreKey(Unicast, Ip, Id, getRestoreKey(Unicast, Ip, Id).key));
            Assert.NotNull(Login());
        }

        [Fact]
        public void QueryStatusIsIdleWithNoCall()
        {
            // Idle with no remotes holds only because the call and paging tests end by hanging up
            // or stopping.
            CommandQueryStatusPayload status = getQueryStatus(Ip, Id, token);
            Assert.Equal("idle", status.status);
            Assert.Empty(status.remotes);
            Assert.NotNull(status.time);
        }

        [Fact]
        public void CallAnswerAndHangUpShowInTheStatus()
        {
            Assert.Equal(0, postCall(Ip, Id, token, "127.0.0.3", null));
            CommandQueryStatusPayload status = getQueryStatus(Ip, Id, token);
            Assert.Equal(("calling", "127.0.0.3"), (status.status, Assert.Single(status.remotes)));
            Assert.Equal(0, postAnswer(Ip, Id, token, null));
            Assert.Equal("talking", getQueryStatus(Ip, Id, token).status);
            // Hanging up returns the device to idle and empties its remotes, which
            // QueryStatusIsIdleWithNoCall relies on.
            Assert.Equal(0, postHangup(Ip, Id, token));
            Assert.Equal("idle", getQueryStatus(Ip, Id, token).status);
        }

        [Fact]
        public void PagingShowsInTheStatus()
        {
            string[] remotes = { "127.0.0.3", "127.0.0.4" };
            Assert.Equal(0, postPagingStart(Ip, Id, token, remotes, "audio"));
            CommandQueryStatusPayload status = getQueryStatus(Ip, Id, token);
            Assert.Equal("paging", status.status);
            // Both remotes come back in the order they were posted.
            Assert.Equal(remotes, status.remotes);
            Assert.Equal(0, postPagingStop(Ip, Id, token));
            Assert.Equal("idle", getQueryStatus(Ip, Id, token).status);
        }
    }
}
