using Xunit;

namespace Tests
{
    public class LoadingAndMenuTests
    {
        [Fact]
        public void Job1_LoadingBarFillsThenMenuLoads()
        {
            Session s = new Session();
            string text = s.Do("wait 4");
            Assert.Contains("progressBar: 0.33", text);
            Assert.Contains("progressBar: 1.00", text);
            Assert.Contains("ads: banner created", text);
            Assert.Contains("== 1.Menu", text);
            Assert.Contains("buttons: 0 1 Help HighScore Sound Exit", text);
        }
    }
}
