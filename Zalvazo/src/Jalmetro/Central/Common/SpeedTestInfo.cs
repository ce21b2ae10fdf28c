/*
 * Serializable record of one server's speed-test results and settings, such as address, measured
 * throughput, CPU use, preference category and enable flag. It also holds opaque private data and
 * a download-thread limit. Every property is a plain get/set with no validation. Defaults:
 * enabled, weighting 1.0, empty private data, limit -1.
 */
using System;

namespace Jalmetro.Central.Common
{
	[Serializable()]
	public class SpeedTestInfo
	{
		private int _ServerPreferenceCategory = 0;
		private double _CpuUse = 0;
		private double _CpuUseWeightedAverage = 0;
		private bool _ServerEnabled = true;
		private double _ThroughputWeighting = 1.0;
		private byte[] _PrivateDataBytes = new byte[]{};
		private string _PrivateDataString = "";
		private int _MaxConcurrentDownloadThreads = -1;

		public SpeedTestInfo() {}

		/// <summary>
		/// Public fields rather than properties, so a serializer handles them the same way as the
		/// wrapped values below.
		/// </summary>
		public string ServerAddress = "";
		public double ThroughputFound;
		public bool ServerEnabled
		{
			get
			{
				return _ServerEnabled;
			}
			set
			{
				_ServerEnabled = value;
			}
		}
		public int ServerPreferenceCategory
		{
			get
			{
				return _ServerPreferenceCategory;
			}
			set
			{
				_ServerPreferenceCategory = value;
			}
		}
		public double CpuUse
		{
			get
			{
				return _CpuUse;
			}
			set
			{
				_CpuUse = value;
			}
		}
		public double CpuUseWeightedAverage
		{
			get
			{
				return _CpuUseWeightedAverage;
			}
			set
			{
				_CpuUseWeightedAverage = value;
			}
		}
		public double ThroughputWeighting
		{
			get
			{
				return _ThroughputWeighting;
			}
			set
			{
				_ThroughputWeighting = value;
			}
		}
		public byte[] PrivateDataBytes
		{
			get
			{
				return _PrivateDataBytes;
			}
			set
			{
				_PrivateDataBytes = value;
			}
		}
		public string PrivateDataString
		{
			get
			{
				return _PrivateDataString;
			}
			set
			{
				_PrivateDataString = value;
			}
		}
		public int MaxConcurrentDownloadThreads
		{
			get
			{
				return _MaxConcurrentDownloadThreads;
			}
			set
			{
				_MaxConcurrentDownloadThreads = value;
			}
		}
	}

}
