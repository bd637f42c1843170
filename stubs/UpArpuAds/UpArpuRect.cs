// Stand-in for the ad SDK (UpArpuAds.Api): UpArpuRect, a banner's place on the screen in pixels
namespace UpArpuAds.Api
{
    public class UpArpuRect
    {
        public int x, y, width, height;

        public UpArpuRect(int x, int y, int width, int height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }
    }
}
