/*
 * Runs the FrameWorkConfig executable as a child mono process against a temporary root that each
 * test owns. The constructor copies the "install" folder next to the executable into root/app and
 * records that path in Mono's file-based registry under root/reg. Each test runs the program with
 * zero, two or one arguments, then reads back registry values and the files the program rewrote.
 * SetValue and GetValue work directly on the values.xml layout, and Dispose deletes the whole
 * root.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Xunit;

namespace EVDEFEN.Tests
{
    /// <summary>
    /// Runs FrameWorkConfig.exe as its user does, under mono, on a Mono registry store and an
    /// install folder of its own.
    /// </summary>
    public class FrameWorkConfigTests : IDisposable
    {
        /// <summary>
        /// The GUID suffix gives every test instance its own root, so the registry and app folders
        /// of different tests never overlap.
        /// </summary>
        readonly string root = Path.Combine(Path.GetTempPath(), "fwc" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// CodeBase is a file URI, so Uri.LocalPath turns it into the path of the executable that
        /// Run passes to mono.
        /// </summary>
        readonly string exe = new Uri(typeof(FrameWorkConfig.ConfigForm).Assembly.CodeBase).LocalPath;
        string App => Path.Combine(root, "app");
        string Reg => Path.Combine(root, "reg");

        public FrameWorkConfigTests()
        {
            CopyTree(Path.Combine(Path.GetDirectoryName(exe), "install"), App);
            SetValue(@"LocalMachine\software\garmenix\app", "AppPath", App);
        }

        public void Dispose() { Directory.Delete(root, true); }

        static void CopyTree(string from, string to)
        {
            foreach (string f in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
            {
                // Cutting from.Length + 1 characters drops the source folder and its separator,
                // which keeps the relative path. from must not end in a separator.
                string t = Path.Combine(to, f.Substring(from.Length + 1));
                Directory.CreateDirectory(Path.GetDirectoryName(t));
                File.Copy(f, t);
            }
        }

        // Mono's file-backed registry: one values.xml per key folder.
        void SetValue(string key, string name, string value)
        {
            // The key keeps its case here but GetValue lowercases everything below the hive, so
            // callers pass lowercase paths after the hive.
            string dir = Path.Combine(Reg, key.Replace('\\', '/'));
            Directory.CreateDirectory(dir);
            // The file is written whole each time, so a key set this way holds only this one
            // value.
            new XElement("values", new XElement("value", new XAttribute("name", name), new XAttribute("type", "string"), value))
                .Save(Path.Combine(dir, "values.xml"));
        }

        string GetValue(string key, string name = "")
        {
            int hive = key.IndexOf('\\');
            // Only the hive folder keeps its case. A missing file means the key does not exist and
            // gives null; the default name "" reads the key's default value.
            string file = Path.Combine(Reg, key.Substring(0, hive), key.Substring(hive + 1).ToLower().Replace('\\', '/'), "values.xml");
            if (!File.Exists(file)) return null;
            return XElement.Load(file).Elements("value").Where(v => (string)v.Attribute("name") == name).Select(v => v.Value).FirstOrDefault();
        }

        Process Run(params string[] args)
        {
            var psi = new ProcessStartInfo("mono", "\"" + exe + "\" " + string.Join(" ", args.Select(a => "\"" + a + "\"")))
            {
                UseShellExecute = false, RedirectStandardError = true, RedirectStandardOutput = true
            };
            // MONO_REGISTRY_PATH points the child's registry at the test store. MONO_IOMAP=all
            // lets its Windows-style backslash paths resolve on this file system.
            psi.EnvironmentVariables["MONO_REGISTRY_PATH"] = Reg;
            psi.EnvironmentVariables["MONO_IOMAP"] = "all";
            Process p = Process.Start(psi);
            // Standard output is drained in the background so a full pipe cannot stall the child.
            // Standard error stays unread so tests can read it after exit.
            p.StandardOutput.ReadToEndAsync();
            Assert.True(p.WaitForExit(60000));
            return p;
        }

        [Fact]
        public void NoArgumentsRegistersTheFourFileTypes()
        {
            Assert.Equal(0, Run().ExitCode);
            foreach (string ext in new[] { ".ncs", ".ncproj", ".dim", ".deal" })
            {
                // Each extension's default value names a file type. That type needs a description,
                // an icon under App\Icon\ and an open command that passes %1.
                string type = GetValue(@"ClassesRoot\" + ext);
                Assert.False(string.IsNullOrEmpty(type));
                Assert.False(string.IsNullOrEmpty(GetValue(@"ClassesRoot\" + type)));
                Assert.StartsWith(App + @"\Icon\", GetValue(@"ClassesRoot\" + type + @"\DefaultIcon"));
                Assert.Contains("%1", GetValue(@"ClassesRoot\" + type + @"\Shell\Open\Command"));
            }
            Assert.Equal("GarmeNix解决方案", GetValue(@"ClassesRoot\" + GetValue(@"ClassesRoot\.ncs")));
            Assert.Equal("\"" + App + "\\GarmeNix.exe\" \"%1\"", GetValue(@"ClassesRoot\" + GetValue(@"ClassesRoot\.ncs") + @"\Shell\Open\Command"));
        }

        [Fact]
        public void TwoArgumentsConfigureComAndNetLibraries()
        {
            string com = Path.Combine(root, "com"), net = Path.Combine(root, "net");
            Directory.CreateDirectory(com);
            // Both libraries are empty files; only TSQL is given a type-library entry below.
            File.WriteAllText(Path.Combine(com, "TSQL.dll"), "");
            File.WriteAllText(Path.Combine(com, "TBASE.dll"), "");
            SetValue(@"ClassesRoot\typelib\{12345678-aaaa-bbbb-cccc-1234567890ab}\2.1\0\win32", "", com + @"\TSQL.dll");

            Process p = Run(com, net);
            // Standard error is the failure message, so a non-zero exit shows the program's own
            // output.
            Assert.True(p.ExitCode == 0, p.StandardError.ReadToEnd());

            Assert.Equal(com, GetValue(@"LocalMachine\software\garmenix", "ComLibPath"));
            Assert.Equal(net, GetValue(@"LocalMachine\software\garmenix", "TGLibPath"));
            string[] list = File.ReadAllLines(Path.Combine(App, "CreateModel", "vbProjectReference.list"));
            // A library known to the type-library store gets a reference line built from its GUID,
            // version 2.1, locale 0, path and name.
            Assert.Contains(@"Reference=*\G{12345678-aaaa-bbbb-cccc-1234567890ab}#2.1#0#" + com + @"\TSQL.dll#TSQL", list);
            Assert.Contains(list, l => l.EndsWith(@"C:\Com\TBASE.dll#TBASE"));  // not known to TypeLib: kept
            foreach (string dll in new[] { "TG.Base.dll", "TG.BaseControl.dll", "TG.Project.dll", "TG.Project.BaseControl.dll" })
                Assert.True(File.Exists(Path.Combine(net, dll)), dll);
            XElement refs = XElement.Load(Path.Combine(App, "NetProjectModel", "ProjectReference.xml"));
            XElement Ref(string name) => refs.Elements("Reference").Single(r => (string)r.Attribute("Name") == name);
            Assert.Equal(net + @"\TG.Project.dll", (string)Ref("TG.Project").Attribute("HintPath"));
            Assert.Equal("{12345678-aaaa-bbbb-cccc-1234567890ab}", (string)Ref("TSQL").Attribute("Guid"));
            Assert.Equal("1", (string)Ref("TSQL").Attribute("VersionMinor"));
            // TBASE has no type-library entry, so its reference carries an empty Guid.
            Assert.Equal("", (string)Ref("TBASE").Attribute("Guid"));
            XElement package = XElement.Load(Path.Combine(App, "SerializeProperties", "DefaultPackage.xml"));
            Assert.Equal(new[] { net + @"\TG.Base.dll", "System.Windows.Forms.dll" },
                package.Elements("Assembly").Select(a => (string)a.Attribute("File")).Where(f => !f.Contains("TG.") || f.EndsWith("TG.Base.dll")));
        }

        [Fact]
        public void OneArgumentGivesTheProgramsOwnError()
        {
            Process p = Run(Path.Combine(root, "com"));
            Assert.NotEqual(0, p.ExitCode);
            // With a single argument the program exits non-zero, writes this message to standard
            // error and records no library path.
            Assert.Contains("参数错误", p.StandardError.ReadToEnd());
            Assert.Null(GetValue(@"LocalMachine\software\garmenix", "ComLibPath"));
        }
    }
}
