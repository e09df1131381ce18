using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace FixManager.Model
{
	/// <summary>
	/// Wraps a timed web client, tracks its progress in the chosen data unit, and updates speed and
	/// remaining time every UPDATE_INTERVAL while a download runs.
	/// </summary>
	public class DownloadService : NotifyPropertyChanged
    {
		/// <summary>
		/// Web client that is used to download the file.
		/// </summary>
		private TimedWebClient _webClient;

		/// <summary>
		/// The timeout for the web client.
		/// </summary>
		private const int DEFAULT_TIMEOUT = 3000;

		/// <summary>
		/// The interval in msecs until the progress is being update and calculated.
		/// </summary>
		private const int UPDATE_INTERVAL = 2000;

		/// <summary>
		/// Counts the started speed calculations: a calculation ends when a newer one starts.
		/// </summary>
		private int _speedCalculationNumber;

		#region Properties

		private DataUnit _dataUnit; 
		/// <summary>
		/// The data unit used for the indications.
		/// </summary>
		public DataUnit DataUnit
		{
			get { return _dataUnit; }
			set
			{ SetProperty(ref _dataUnit, value); }
		}

		/// <summary>
		/// The timespan in msec until the web client gets to timeout.
		/// </summary>
		public int TimeOut
		{
			get
			{
				return _webClient.Timeout;
			}
			set
			{
				_webClient.Timeout = value;
			}
		}

		private bool _isDownloading;
		/// <summary>
		/// Is the web client downloading right now?
		/// </summary>
		public bool IsDownloading
		{
			get { return _isDownloading; }
			private set
			{
				// The reset runs before the change is raised, so listeners see zeroed progress
				// once downloading ends.
				if (value == false)
					ResetProperties();

				SetProperty(ref _isDownloading, value);
			}
		}

		public float _downloadSize;
		/// <summary>
		/// The total download size.
		/// </summary>
		public float DownloadSize
		{
			get { return _downloadSize; }
			private set
			{ SetProperty(ref _downloadSize, value); }
		}

		private float _downloadProgressInDataSize;
		/// <summary>
		/// The current download progress in data size.
		/// </summary>
		public float DownloadProgressInDataSize
		{
			get { return _downloadProgressInDataSize; }
			private set
			{ SetProperty(ref _downloadProgressInDataSize, value); }
		}

		private int _downloadProgressInPercentage;
		/// <summary>
		/// The current download progress in percent.
		/// </summary>
		public int DownloadProgressInPercentage
		{
			get { return _downloadProgressInPercentage; }
			set
			{ SetProperty(ref _downloadProgressInPercentage, value); }
		}

		private float _downloadSpeed;
		/// <summary>
		/// The current download speed.
		/// </summary>
		public float DownloadSpeed
		{
			get { return _downloadSpeed; }
			private set
			{ SetProperty(ref _downloadSpeed, value); }
		}

		private TimeSpan _estimatedDownloadTime;
		/// <summary>
		/// The estimated time remaining for the download.
		/// </summary>
		public TimeSpan EstimatedDownloadTime
		{
			get { return _estimatedDownloadTime; }
			private set
			{ SetProperty(ref _estimatedDownloadTime, value); }
		}

		#endregion

		#region Constructor

		public DownloadService() : this(DataUnit.MBytes, DEFAULT_TIMEOUT) {  }

		/// <param name="timeout">The timespan in msec until the web client gets to timeout.</param>
		public DownloadService(int timeout) : this(DataUnit.MBytes, timeout) {  }

		/// <param name="dataUnit">The data size which is to use for the indications.</param>
		/// <param name="timeout">The timespan in msec until the web client gets to timeout.</param>
		public DownloadService(DataUnit dataUnit, int timeout)
        {
			_webClient = new TimedWebClient(timeout);
			// The client's events are raised again with this service as sender.
			_webClient.DownloadProgressChanged += (sender, e) => OnDownloadProgressChanged(e);
			_webClient.DownloadFileCompleted += (sender, e) => OnDownloadFileCompleted(e);

			this.DataUnit = dataUnit;
		}
		#endregion

		#region EventHandler
		public event DownloadProgressChangedEventHandler DownloadProgressChanged;
		public event AsyncCompletedEventHandler DownloadFileCompleted;

		protected virtual void OnDownloadProgressChanged(DownloadProgressChangedEventArgs e)
		{
			float bytesRecived = ConvertDataUnit(e.BytesReceived);

			// Progress is only raised in steps above 0.2 of the current unit, and never lowered
			// here. The next download depends on ResetProperties having set it back to 0.
			if (bytesRecived - DownloadProgressInDataSize > 0.2f)
			{
				DownloadProgressInDataSize = bytesRecived;
			}

			DownloadSize = ConvertDataUnit(e.TotalBytesToReceive);
			DownloadProgressInPercentage = e.ProgressPercentage;

			DownloadProgressChanged?.Invoke(this, e);
		}

		protected virtual void OnDownloadFileCompleted(AsyncCompletedEventArgs e)
		{
			IsDownloading = false;
			DownloadFileCompleted?.Invoke(this, e);
		}
		#endregion

		/// <summary>
		/// Stop and cancels all current downloads.
		/// </summary>
		public void CancelCurrentDownloads()
		{
			// A cancelled download still raises DownloadFileCompleted, which also clears
			// IsDownloading.
			_webClient.CancelAsync();
			IsDownloading = false;
		}

		/// <summary>
		/// Resets all dependent properties.
		/// </summary>
		private void ResetProperties()
		{
			DownloadProgressInDataSize = 0;
			DownloadProgressInPercentage = 0;
			DownloadSpeed = 0;
		}

		#region Downloading
		/// <summary>
		/// Downloads a file asynchronously from given <paramref name="url"/>.
		/// </summary>
		/// <param name="url">The url to download from.</param>
		/// <returns></returns>
		public Task DownloadFileAsync(string url)
		{
			return DownloadFileAsync(url, string.Empty);
		}

		/// <summary>
		/// Downloads a file asynchronously from given <paramref name="url"/> to <paramref name="downloadDirectory"/>.
		/// </summary>
		/// <param name="url"></param>
		/// <param name="downloadDirectory"></param>
		/// <returns></returns>
		public Task DownloadFileAsync(string url, string downloadDirectory)
		{
			try
			{
				if (!string.IsNullOrWhiteSpace(downloadDirectory) && !Directory.Exists(downloadDirectory))
				{
					Directory.CreateDirectory(downloadDirectory);
				}

				// The file is named after the last segment of the url.
				var destinationFilePath = Path.GetFileName(url);
				IsDownloading = true;

				// Not awaited: the loop runs on the thread pool until IsDownloading turns false or
				// a newer calculation starts.
				CalculateDownloadSpeedAndTimeRemainingAsync();
				// With an empty directory the file name stands alone, so the file lands in the
				// current working directory.
				return _webClient.DownloadFileTaskAsync(url, Path.Combine(downloadDirectory, destinationFilePath));
			}
			catch(Exception e)
			{
				// When the client is still busy with an earlier download, the flag stays set for
				// that download.
				if (!_webClient.IsBusy)
					IsDownloading = false;
				throw e;
			}
		}

		/// <summary>
		/// Downloads multiple files.
		/// </summary>
		/// <param name="urls">Urls to download the files from.</param>
		/// <returns></returns>
		public async Task DownloadMultipleFilesAsync(System.Collections.Generic.List<string> urls)
		{
			foreach(string url in urls)
			{
				await DownloadFileAsync(url);
			}
			IsDownloading = false;
		}

		/// <summary>
		/// Downloads multiple files into the <paramref name="targetDirectory"/>.
		/// </summary>
		/// <param name="urls">Urls to download the files from.</param>
		/// <param name="targetDirectory">The destination directory where the files will be downloaded to.</param>
		/// <returns></returns>
		public async Task DownloadMultipleFilesAsync(System.Collections.Generic.List<string> urls, string targetDirectory)
		{
			foreach (string url in urls)
			{
				await DownloadFileAsync(url, targetDirectory);
			}
		}
		#endregion

		#region Download speed and transfer time calculation and update
		/// <summary>
		/// Calculates the download speed and the estimated time remaining depending on the time passed and data downloaded.
		/// </summary>
		private Task CalculateDownloadSpeedAndTimeRemainingAsync()
		{
			var downloadHistoryForDownloadSpeed = new System.Collections.Generic.Queue<float>();
			var downloadHistoryForEstimatedTimeRemaining = new System.Collections.Generic.Queue<float>();
			// Each call takes a new number; a running loop ends once a newer calculation has taken
			// a higher number, so only the latest loop keeps writing the speed and estimate.
			int speedCalculationNumber = ++_speedCalculationNumber;

			return Task.Run(()=> 
			{
				this.DownloadSpeed = 0;
				this.EstimatedDownloadTime = TimeSpan.FromSeconds(0);

				downloadHistoryForDownloadSpeed.Enqueue(this.DownloadProgressInDataSize);
				downloadHistoryForEstimatedTimeRemaining.Enqueue(this.DownloadProgressInDataSize);

				while (IsDownloading && speedCalculationNumber == _speedCalculationNumber)
				{
					Thread.Sleep(UPDATE_INTERVAL);

					downloadHistoryForDownloadSpeed.Enqueue(DownloadProgressInDataSize);
					downloadHistoryForEstimatedTimeRemaining.Enqueue(DownloadProgressInDataSize);

					// Keeps two samples, one interval apart, for the speed.
					if (downloadHistoryForDownloadSpeed.Count > 2)
					{
						downloadHistoryForDownloadSpeed.Dequeue();
					}

					// Keeps at most 7 samples, six intervals or 12 s, so the estimate averages
					// over a longer window than the speed.
					if (downloadHistoryForEstimatedTimeRemaining.Count > 7)
					{
						downloadHistoryForEstimatedTimeRemaining.Dequeue();
					}


					//Calculate download speed
					if (downloadHistoryForDownloadSpeed.Count >= 2)
					{
						if (downloadHistoryForDownloadSpeed.Last() > downloadHistoryForDownloadSpeed.First())
						{
							var downloadedDataSizePerRecordedTime = downloadHistoryForDownloadSpeed.Last() - downloadHistoryForDownloadSpeed.First();
							System.Console.WriteLine("downloadedDataSizePerRecordedTime: " + downloadedDataSizePerRecordedTime.ToString());
							// The two samples are UPDATE_INTERVAL (2000 ms) apart, so halving the
							// difference gives units per second: 10.0 to 13.0 MB gives 1.5 MB/s.
							// This holds only while UPDATE_INTERVAL stays at 2000.
							DownloadSpeed = downloadedDataSizePerRecordedTime / 2;
							System.Console.WriteLine(DownloadProgressInDataSize);
						}
						else
						{
							DownloadSpeed = 0;
							// No growth between samples restarts the speed window from empty.
							downloadHistoryForDownloadSpeed.Clear();
						}
					}

					//Calculate estimated time
					if (downloadHistoryForEstimatedTimeRemaining.Count >= 2)
					{
						// Time spanned by the queued samples: 7 samples give 6 × 2000 = 12000 ms.
						int recordedTime = (downloadHistoryForEstimatedTimeRemaining.Count - 1) * UPDATE_INTERVAL;

						if (downloadHistoryForEstimatedTimeRemaining.Last() > downloadHistoryForEstimatedTimeRemaining.First())
						{
							var downloadedDataSizePerRecordedTime = downloadHistoryForEstimatedTimeRemaining.Last() - downloadHistoryForEstimatedTimeRemaining.First();
							float avgDownloadSpeed = downloadedDataSizePerRecordedTime / (recordedTime / 1000f);
							float remainingData = (DownloadSize - DownloadProgressInDataSize);

							// From 20 MB to 32 MB over 12 s gives 1 MB/s; with a 100 MB size, 68
							// MB remain, so about 68 s. The cast drops the fraction.
							var estimatedRemainingTime = (int)((1 / avgDownloadSpeed) * remainingData);
							System.Console.WriteLine("LAst: " + downloadHistoryForEstimatedTimeRemaining.Last().ToString());
							System.Console.WriteLine("First: " + downloadHistoryForEstimatedTimeRemaining.First().ToString());
							System.Console.WriteLine("avgDownloadSpeed: " + avgDownloadSpeed.ToString());
							EstimatedDownloadTime = TimeSpan.FromSeconds(estimatedRemainingTime);
							System.Console.WriteLine("DownloadSpeed: " + DownloadSpeed.ToString());
						}
						else
						{
							// No growth restarts the estimate window, so a stall is not averaged
							// into the next estimate.
							downloadHistoryForEstimatedTimeRemaining.Clear();
							EstimatedDownloadTime = TimeSpan.FromSeconds(0);
						}
					}
				}
				DownloadSpeed = 0;
				EstimatedDownloadTime = TimeSpan.FromSeconds(0);
			});
		}
		#endregion

		#region Conversion Tools
		/// <summary>
		/// Converts the given bytes to the <see cref="DataUnit"/> set.
		/// </summary>
		/// <param name="bytes">The datasize to convert.</param>
		/// <returns></returns>
		private float ConvertDataUnit(long bytes)
		{
			switch (this.DataUnit)
			{
				case DataUnit.bytes: return bytes;
				case DataUnit.KBytes: return bytes / 1024f;
				// 5,242,880 bytes become 5.0 MB.
				case DataUnit.MBytes: return bytes / 1024f / 1024f;
				default: return bytes;
			}
		}
		#endregion
	}

	/// <summary>
	/// The data unit used for conversion.
	/// </summary>
	public enum DataUnit
	{
		bytes,
		KBytes,
		MBytes
	}

	public class ExtractionProgressChangedEventArgs : EventArgs
	{
		public int Progress { get; private set; }

		public ExtractionProgressChangedEventArgs(int progress)
		{
			this.Progress = progress;
		}
	}
}
