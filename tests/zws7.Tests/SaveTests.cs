/*
 * Checks that Save.encode changes a buffer in place without changing its length, and that
 * Save.decode with the same argument 2 restores it.
 */
using Xunit;

namespace zws7.Tests
{
    public class SaveTests
    {
        [Fact]
        public void EncodesAndDecodesSaveData()
        {
            byte[] original = Packages.Data(300, 13);
            byte[] data = (byte[])original.Clone();

            Save.encode(ref data, 2);
            Assert.Equal(original.Length, data.Length);
            Assert.NotEqual(original, data);

            Save.decode(ref data, 2);
            Assert.Equal(original, data);
        }
    }
}
