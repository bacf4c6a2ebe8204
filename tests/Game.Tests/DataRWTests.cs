using System.Linq;
using Xunit;

namespace Game.Tests
{
    // Master data and local saves rest on DataRW: what it writes must read back the same.
    public class DataRWTests
    {
        [Fact]
        public void WritesARecordAndReadsItBack()
        {
            // The reader must call the same methods in the same order as the writer. The argument
            // there only picks the overload.
            var w = DataRW.CreateWriter();
            w.RW_MS(300);
            w.RW_MS(-5);
            w.RW("猫の村 cat village");
            w.RW(1.5f);
            var sub = w.CreateSub();
            sub.RW(new string('x', 90));      // a sub-block of 64-127 bytes
            sub.FinishSub();
            w.RW_MS(70000u);                  // 17 bits: past the 16-bit range
            w.RWArray_MS2(Enumerable.Range(1, 70).ToArray());   // 64 or more: the count takes two bytes
            w.RW_MS(42);

            var r = DataRW.CreateReader(w.GetBinary());
            Assert.Equal(300, r.RW_MS(0));
            Assert.Equal(-5, r.RW_MS(0));
            Assert.Equal("猫の村 cat village", r.RW(""));
            Assert.Equal(1.5f, r.RW(0f));
            Assert.Equal(new string('x', 90), r.CreateSub().RW(""));
            Assert.Equal(70000u, r.RW_MS(0u));
            Assert.Equal(Enumerable.Range(1, 70).ToArray(), r.RWArray_MS2(null));
            Assert.Equal(42, r.RW_MS(0));
            // isError stays false only if every read lined up with a write.
            Assert.False(r.isError);
        }
    }
}
