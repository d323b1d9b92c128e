/*
 * Carries the outcome of one system check run as plain settable properties that fulfil the
 * modules' result interface, with no logic of its own.
 */
using System;
namespace Quaretix.InShop.ShopManager
{
public class SystemCheckRunResult : Quaretix.InShop.Modules.ISystemCheckRunResult
{
#region ISystemCheckRunResult Members

public int IDSystemCheck { get; set; }
public string CheckIdent { get; set; }
public bool IsPlanned { get; set; }
public int IDScheduledTaskrun { get; set; }

/// <summary>
/// Both times are stored as given; nothing here checks that EndDate comes after StartDate.
/// </summary>
public DateTime StartDate { get; set; }
public DateTime EndDate { get; set; }

public int Result { get; set; }

public string Error { get; set; }

public string Message { get; set; }

#endregion
}
}
