/*
 * Plain result holders that report the state of EET sending and its setup; the only logic is the
 * two date checks on EetCheckResult. DateTime.MinValue, null and a QueueLen of -1 serve as the
 * "not known" defaults. EetQueueCheckResult adds queue and direct-send figures, and
 * EetCheckConfigResult adds module, event and planned-task status, both on top of the shared check
 * fields.
 */
using System;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer {
	public class EetQueueInfo {
		public int QueueLen = -1;
		public DateTime MaxOldQueuedItem = DateTime.MinValue;
		public DateTime LastQueueSendTry = DateTime.MinValue;
		public bool LastQueueTryResult = false;
		public DateTime LastQueuedItemSuccessSend = DateTime.MinValue;
		public DateTime LastQueueSuccessSend = DateTime.MinValue;
		public int ErrorsCount = 0;
		public int CreationErrorsCount = 0;
		public EetTransferRecord LastQueuedErrorItem = null;
	}

	public class EetCheckResult {
		public bool CheckResult = false;
		public bool IsActive = false;
		public DateTime InstallDate = DateTime.MinValue;
		public bool IsEETInTestMode = false;
		public DateTime CertificateValidTo = DateTime.MinValue;

		/// <summary>
		/// Returns true when the install date is unknown; otherwise true only once more than the
		/// given hours have passed, e.g. installed at 08:00 with hours = 24 gives true only after
		/// 08:00 the next day.
		/// </summary>
		public bool IsAfterInstalledPeriod(int hours) {
			if(InstallDate == DateTime.MinValue)
				return true;
			return InstallDate.AddHours(hours) < DateTime.Now;
		}

		/// <summary>
		/// With no install date, any date later than DateTime.MinValue counts. Otherwise the date
		/// must fall more than 12 hours after install: with install at 10:00, 21:59 the same day is
		/// rejected and 22:01 accepted.
		/// </summary>
		public bool IsValidDate(DateTime dateTime) {
			if(InstallDate == DateTime.MinValue)
				return dateTime > DateTime.MinValue;
			return dateTime > InstallDate.AddHours(12);
		}
	}

	public class EetQueueCheckResult : EetCheckResult {
		/// <summary>
		/// Left null by default, unlike the other fields, which carry MinValue or zero defaults.
		/// </summary>
		public EetQueueInfo QueueInfo;
		public DateTime LastDirectTry = DateTime.MinValue;
		public DateTime LastDirectSuccessSend = DateTime.MinValue;
		public EetTransferRecord LastFailedItem = null;
		public int FailedItemsCount = 0;
		public DateTime LastSuccessSend = DateTime.MinValue;
	}

	public class EetCheckConfigResult : EetCheckResult {
		public bool ModuleRegistered = false;
		public bool EventsProcessorRegistered = false;
		public DateTime LastSubmitOrderEventDate = DateTime.MinValue;
		public DateTime LastOrderDate = DateTime.MinValue;
		public bool QueuePlannedTaskExists = false;
		public DateTime LastQueuePlannedTaskRun = DateTime.MinValue;
		public string LastQueuePlannedTaskRunError = null;
		public bool CheckQueuePlannedTaskExists = false;
		public DateTime LastCheckQueuePlannedTaskRun = DateTime.MinValue;
		public string LastCheckQueuePlannedTaskRunError = null;
		public bool InstallCheckPlannedTaskExists = false;
		public DateTime LastInstallCheckPlannedTaskRun = DateTime.MinValue;
		public string LastInstallCheckPlannedTaskRunError = null;
		public DateTime LastInstallCheckDate = DateTime.MinValue;
	}

	public class EetCheckerOptions {
		public int PeriodErrorItemsHours = 48;
	}
}
