/*
 * Follows one DownloadManager job by its id. OnReceive waits for the system's download-complete
 * broadcast for that id, looks up the local Uri of the finished file and opens the package
 * installer on it. GetStatus polls the same job and reports percent progress until the job
 * succeeds, fails or is gone. Both paths rely on the id given to the constructor, so one instance
 * serves one download.
 */
using System;
using Android.App;
using Android.Content;
using Android.Net;
using Java.Lang;
using Java.Util;
using Xamarin.Essentials;

namespace JALRANO.Client.Droid
{
    public class DownloadBroadcast : BroadcastReceiver
    {
        /// <summary>
        /// Completion broadcasts that carry any other download id are ignored.
        /// </summary>
        long id = 0;
        public DownloadBroadcast(long _id)
        {
            id = _id;
        }
        public override void OnReceive(Context context, Intent intent)
        {
            string action = intent.Action;

            if (DownloadManager.ActionDownloadComplete.Equals(action))
            {
                // The id defaults to -1 when the extra is absent.
                long downId = intent.GetLongExtra(DownloadManager.ExtraDownloadId, -1);
                if (id == downId)
                {
                    Android.Net.Uri data = ((DownloadManager)context.GetSystemService(Context.DownloadService)).GetUriForDownloadedFile(id);
                    InstallApk(data);
                }
            }
        }

        /// <summary>
        /// Blocks the calling thread, querying the job again on every pass until it ends.
        /// </summary>
        public void GetStatus(DownloadManager downloadManager,Action<int> stateChange)
        {
            DownloadManager.Query query = new DownloadManager.Query();
            query.SetFilterById(id);
            try
            {
                bool downloading = true;
                while (downloading)
                {
                    var c = downloadManager.InvokeQuery(query);
                    if (c.MoveToFirst())
                    {
                        int status = c.GetInt(c.GetColumnIndex(DownloadManager.ColumnStatus));
                        long sofar = c.GetLong(c.GetColumnIndex(DownloadManager.ColumnBytesDownloadedSoFar));
                        long totalsize = c.GetLong(c.GetColumnIndex(DownloadManager.ColumnTotalSizeBytes));
                        // Percent from bytes received; for example, 512 of 2048 bytes gives 51200
                        // / 2048 = 25.
                        int progress = (int)((sofar * 100) / totalsize);
                        stateChange(progress);
                        // Only Successful or Failed ends the loop, so pending, running or paused
                        // jobs keep it polling.
                        if (c.GetInt(c.GetColumnIndex(DownloadManager.ColumnStatus)) == (int)DownloadStatus.Successful || status == (int)DownloadStatus.Failed)
                        {
                            downloading = false;
                        }
                    }
                    else
                    {
                        // An empty cursor means DownloadManager no longer knows the id, which also
                        // ends polling.
                        downloading = false;
                    }
                    c?.Close();
                }
            }
            catch (System.Exception ex)
            {
                // Any exception from the query or from the progress callback stops polling and is
                // only written to the console.
                System.Console.WriteLine(ex.Message);
            }
        }

        public void InstallApk(Android.Net.Uri uri)
        {
            try
            {
                // With no current activity, the install is skipped without any signal, and
                // exceptions from StartActivity are swallowed.
                if (Xamarin.Essentials.Platform.CurrentActivity != null)
                {
                    Intent localIntent = new Intent(Intent.ActionView);
                    localIntent.SetFlags(ActivityFlags.NewTask);
                    localIntent.PutExtra(Intent.ExtraNotUnknownSource, true);
                    localIntent.SetDataAndType(uri, "application/vnd.android.package-archive");
                    localIntent.AddFlags(ActivityFlags.GrantReadUriPermission);
                    Xamarin.Essentials.Platform.CurrentActivity.StartActivity(localIntent);
                }
            }
            catch (System.Exception)
            {


            }


        }

    }
}
