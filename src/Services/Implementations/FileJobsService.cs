using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading.Tasks;
using TorroRex.Services.Services.Contracts;

namespace TorroRex.Services.Services.Implementations
{
    public class ArchivingLogsService : IArchivingLogsService
    {
        /// <summary>
        /// Moves the log files of a folder last written more than period hours, days, weeks or
        /// months ago (periodType Hour, Day, Week or Month) into a new zip archive in that folder.
        /// </summary>
        public Task ArchiveLogs(string directory, string periodType, int period)
        {
            if (!Directory.Exists(directory))
                return Task.CompletedTask;
            var now = DateTime.Now;
            var cutoff = periodType?.ToLowerInvariant() switch
            {
                "hour" => now.AddHours(-period),
                "week" => now.AddDays(-7 * period),
                "month" => now.AddMonths(-period),
                _ => now.AddDays(-period)
            };
            var files = new DirectoryInfo(directory).GetFiles()
                .Where(f => f.Extension != ".zip" && f.LastWriteTime < cutoff).ToList();
            if (files.Count == 0)
                return Task.CompletedTask;

            using var archive = ZipFile.Open(Path.Combine(directory, $"logs-{now:yyyyMMddHHmmss}.zip"), ZipArchiveMode.Create);
            foreach (var file in files)
            {
                archive.CreateEntryFromFile(file.FullName, file.Name);
                file.Delete();
            }
            return Task.CompletedTask;
        }
    }

    public class BillFilesSettingsService : IBillFilesSettingsService
    {
        /// <summary>Empties the bill folder: every file and subfolder in it is deleted.</summary>
        public Task DeleteAllBillFiles(string path)
        {
            if (!Directory.Exists(path))
                return Task.CompletedTask;
            foreach (var file in Directory.GetFiles(path))
                File.Delete(file);
            foreach (var folder in Directory.GetDirectories(path))
                Directory.Delete(folder, true);
            return Task.CompletedTask;
        }
    }
}
