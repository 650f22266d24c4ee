// Stand-in for a host reached over SSH: the receiving end of an SCP upload ("scp -t <path>", with -d
// when the path is a directory): a "C<mode> <size> <name>" line, the file's bytes and a zero byte.
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace SshHost
{
    internal class ScpSink
    {
        private readonly List<byte> received = new List<byte>();
        private readonly string target;
        private readonly bool isDirectory;
        private string name;
        private int size = -1;

        public ScpSink(string command)
        {
            var words = command.Split(' ');
            target = words.Last().Trim('"', '\'');
            isDirectory = words.Contains("-d");
        }

        /// <summary>
        /// Takes the bytes of one data message and returns the number of steps (lines, files) they complete.
        /// </summary>
        public int Take(byte[] data, ConcurrentDictionary<string, byte[]> files)
        {
            received.AddRange(data);
            for (var steps = 0; ; steps++)
            {
                if (size < 0)
                {
                    var end = received.IndexOf((byte)'\n');
                    if (end < 0)
                        return steps;
                    var line = Encoding.UTF8.GetString(received.Take(end).ToArray());
                    received.RemoveRange(0, end + 1);
                    if (line.StartsWith("C"))
                    {
                        var fields = line.Split(new[] { ' ' }, 3);
                        size = int.Parse(fields[1]);
                        name = fields[2];
                    }
                }
                else
                {
                    if (received.Count <= size)
                        return steps;
                    files[isDirectory ? target.TrimEnd('/') + "/" + name : target] = received.Take(size).ToArray();
                    received.RemoveRange(0, size + 1);
                    size = -1;
                }
            }
        }
    }
}
