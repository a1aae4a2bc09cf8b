/*
 * Computes the edit distance between two strings by filling an (n+1)×(m+1) table whose cell [i,j]
 * holds the fewest single-character inserts, deletes or substitutions that turn the first i
 * characters of s into the first j of t.
 */
namespace OcrDocs {
    /// <summary>
    /// Odległość Levenshteina między dwoma napisami.
    /// </summary>
    public static class LevenshteinDistance {
        public static int Compute(string s, string t) {
            var n = s.Length;
            var m = t.Length;
            var d = new int[n + 1, m + 1];

            if (n == 0) {
                return m;
            }

            if (m == 0) {
                return n;
            }

            for (var i = 0; i <= n; d[i, 0] = i++)
                ;

            for (var j = 0; j <= m; d[0, j] = j++)
                ;

            for (var i = 1; i <= n; i++) {
                for (var j = 1; j <= m; j++) {
                    var cost = (t[j - 1] == s[i - 1]) ? 0 : 1;

                    // Example: "cat" to "cut" ends with d[3,3] equal to 1, the single a→u
                    // substitution.
                    d[i, j] = System.Math.Min(
                        System.Math.Min(d[i - 1, j] + 1, d[i, j - 1] + 1),
                        d[i - 1, j - 1] + cost
                    );
                }
            }
            return d[n, m];
        }
    }
}
