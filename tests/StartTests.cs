/*
 * Starts a default session, waits half a second and checks from the avatar's description that VRIK
 * sits disabled at weight 0, that no entry shows " - ", where the left hand is, and that no errors
 * were logged.
 */
using Xunit;

namespace Tests
{
    public class StartTests
    {
        [Fact]
        public void PlayerStartsOnTheAvatarWithVrikReferencesFound()
        {
            using (var s = new Session())
            {
                s.Run("wait 0.5");
                string shown = s.Show("AvatarContainer/avatar");
                Assert.Contains("VRIK: enabled=False weight=0 bones: hips(", shown);
                Assert.DoesNotContain(" - ", shown);
                Assert.Contains("leftHand(-0.660, 1.380, 0.000)", shown);
                Assert.Equal("", s.Errors());
            }
        }
    }
}
