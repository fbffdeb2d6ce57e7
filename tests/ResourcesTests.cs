using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Resources;
using Xunit;

namespace DalleRa.Tests
{
    public class ResourcesTests
    {
        /// <summary>
        /// The start loads main.baml (App's StartupUri) and mainwindow.baml, a double-click loads
        /// detiaildialog, and the search and the start load the three images by pack URI.
        /// </summary>
        [Fact]
        public void BuiltProgramHoldsItsPagesAndImages()
        {
            string configuration = new DirectoryInfo(AppContext.BaseDirectory).Parent.Name;
            string exe = Path.Combine(AppContext.BaseDirectory, "..", "..", "..", "..", "src", "bin", configuration, "net48", "DalleRa.exe");
            var names = new HashSet<string>();
            using (Stream stream = Assembly.LoadFile(Path.GetFullPath(exe)).GetManifestResourceStream("DalleRa.g.resources"))
            using (var reader = new ResourceReader(stream))
            {
                foreach (DictionaryEntry entry in reader)
                {
                    names.Add((string)entry.Key);
                }
            }

            Assert.Subset(names, new HashSet<string> { "main.baml", "mainwindow.baml", "viewmodel/detiaildialog.baml", "robotdc.png", "robotnull.png", "robotdwr.png" });
        }
    }
}
