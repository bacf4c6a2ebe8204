/*
 * Checks the master-data path from CSV to game. The first test builds an archive from CSV tables
 * with the server's builder, loads it into ConstData and reads rows back by id. The second test
 * leaves a damaged archive in the client's cache and uses Net.Start and Net.TitleTap to show that
 * the title tap downloads the data again. After that download, the texts shown on screen come from
 * SysMesData.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    public class MasterDataTests
    {
        [Fact]
        public void ATableWrittenFromCsvReadsBackThroughConstData()
        {
            // A uniquely named temp folder for each run, so CSVs from another run cannot feed into
            // the build.
            string dir = Path.Combine(Path.GetTempPath(), "cation-master-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            // The first line starts with # and reads as a header. The rows have ids 3 and 7, so
            // the table is indexed by id and has gaps, which the null check for id 4 below
            // confirms.
            File.WriteAllLines(Path.Combine(dir, "BGMResource.csv"), new[] { "# id,filename,loopCorrect,introOnly", "3,N_02,1200,1", "7,G_07,0,0" });
            // These rows have no id column. The check that mes[2] is MSG_B shows they are numbered
            // from 1 in file order.
            File.WriteAllLines(Path.Combine(dir, "SysMesData.csv"), new[] { "MSG_A,はい,是", "MSG_B,いいえ,否" });
            var file = GameServer.MasterData.Build(dir).Bytes;

            ConstData.Instance.Reload(new ZipData(file, "DATA_ARCHIVE_PASSWORD"));

            var bgm = ConstData.Instance.bgmResource;
            // An introOnly of 1 reads as true and 0 as false, while loopCorrect keeps the integer
            // as written, for example 1200.
            Assert.Equal(("N_02", 1200, true), (bgm[3].filename, bgm[3].loopCorrect, bgm[3].introOnly));
            Assert.Equal(("G_07", 0, false), (bgm[7].filename, bgm[7].loopCorrect, bgm[7].introOnly));
            Assert.Null(bgm[4]);
            var mes = ConstData.Instance.sysMesData;
            Assert.Equal(("MSG_B", "いいえ", "否"), (mes[2].label, mes[2].text_JP, mes[2].text_TW));
        }

        [Fact]
        public void ACached02binWhoseCrcDoesNotMatchIsRefusedAndDownloadedAgain()
        {
            var server = Net.Start();
            try
            {
                // a cached copy of this data version whose contents were damaged
                string cache = CachedData.GetCachePath("newdata/02");
                byte[] damaged = (byte[])server.Master.Bytes.Clone();
                // Flipping all eight bits of one byte in the middle keeps the file's length but
                // changes its CRC, so only the CRC check can catch it.
                damaged[damaged.Length / 2] ^= 0xff;
                Directory.CreateDirectory(Path.GetDirectoryName(cache));
                File.WriteAllBytes(cache, damaged);
                // Marks the terms as agreed, so the title tap does not stop at the terms dialog.
                ClientSettingData.Instance.nLicenseAgreeID = 1;

                Net.TitleTap();

                Assert.Equal("Story", SceneManager.GetActiveScene().name);
                // The cache file holds the server's bytes again, so it was overwritten by a new
                // download rather than used as it was.
                Assert.Equal(server.Master.Bytes, File.ReadAllBytes(cache));
                // read by ConstData, and the texts then come from SysMesData in the chosen language
                var mes = ConstData.Instance.sysMesData[1];
                // The expected text is whichever column matches the language now chosen: text_TW
                // for ZH_TW, otherwise text_JP.
                Assert.Equal(LocalizationManager.GetLanguage() == Language.ZH_TW ? mes.text_TW : mes.text_JP, LocalizationManager.GetValue(mes.label));
            }
            finally { server.Stop(); }
        }
    }
}
