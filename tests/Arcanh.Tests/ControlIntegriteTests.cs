/*
 * Checks the hashing helpers of ControlIntegrite on temporary files: CalculVersion over a file
 * list is repeatable, depends on file order and content, and fails on a missing file;
 * CalculHashFiles matches the hash of the files' bytes joined in list order.
 */
using System;
using System.IO;
using Quatevia.ControlIntegrite;
using Xunit;

namespace Arcanh.Tests
{
    public class ControlIntegriteTests
    {
        [Fact]
        public void CalculVersion_change_avec_un_octet_et_refuse_un_fichier_absent()
        {
            string rep = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(rep);
            string a = Path.Combine(rep, "a.dll"), b = Path.Combine(rep, "b.dll");
            File.WriteAllBytes(a, new byte[] { 1, 2, 3 });
            File.WriteAllBytes(b, new byte[] { 4, 5, 6 });

            string v1 = ControlIntegrite.CalculVersion(new[] { a, b });
            // The result is 32 characters long.
            Assert.Equal(32, v1.Length);
            Assert.Equal(v1, ControlIntegrite.CalculVersion(new[] { a, b }));
            // Swapping the two files changes the value, so order matters.
            Assert.NotEqual(v1, ControlIntegrite.CalculVersion(new[] { b, a }));

            File.WriteAllBytes(b, new byte[] { 4, 5, 7 });
            Assert.NotEqual(v1, ControlIntegrite.CalculVersion(new[] { a, b }));

            Assert.ThrowsAny<Exception>(() => ControlIntegrite.CalculVersion(new[] { a, Path.Combine(rep, "absent.dll") }));
        }

        [Fact]
        public void CalculHashFiles_lit_un_fichier_deja_ouvert_en_lecture()
        {
            string a = Path.GetTempFileName(), b = Path.GetTempFileName();
            File.WriteAllBytes(a, new byte[] { 1, 2, 3 });
            File.WriteAllBytes(b, new byte[] { 4, 5, 6 });
            // b stays open for reading, with read sharing, while it is hashed.
            using (new FileStream(b, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                // Hashing a then b must equal hashing the bytes 1 to 6 in one buffer.
                Assert.Equal(ControlIntegrite.CalculHashBuf(new byte[] { 1, 2, 3, 4, 5, 6 }), ControlIntegrite.CalculHashFiles(new[] { a, b }));
            }
        }
    }
}
