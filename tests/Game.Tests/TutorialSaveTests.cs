/*
 * Saving tutorial 4 returns 1 << 3. A TutorialSave built from that value then gives 0 for 6 but
 * still 3 for 3. Save also changes the instance it is called on.
 */
using ZenriMex;
using Xunit;

namespace Game.Tests
{
    public class TutorialSaveTests
    {
        [Fact]
        public void SavedTutorialIsNotBegunAgain()
        {
            TutorialSave save = new TutorialSave(0);
            Assert.Equal(4, save.GetBeginTutorialNo(6));
            long saved = save.Save(4);
            Assert.Equal(1L << 3, saved);
            Assert.Equal(0, new TutorialSave(saved).GetBeginTutorialNo(6));
            Assert.Equal(3, new TutorialSave(saved).GetBeginTutorialNo(3));
            Assert.Equal(0, save.GetBeginTutorialNo(4));
        }
    }
}
