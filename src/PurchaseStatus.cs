/*
 * Purchase outcomes, with Success at zero and a separate result for a successful restore.
 */
using UnityEngine;

public enum PurchaseStatus
{
	Success,
	Cancelled,
	Failure,
	RestoreSuccessful
}
