/*
 * Request and response shapes for the job, work-order, map and chart endpoints. Each is a plain
 * holder of settable properties, filled from JSON request bodies or used to return results.
 */
using System;
using System.Collections.Generic;
using System.Web;

/// <summary>
/// Lets one response carry job, work-order and division entity lists together.
/// </summary>
public class JobWorkOrderCombinedList
{
    public List<SelreNor.WebAPI.DBModel.JobDetail> JobDetailList
    {
        get;
        set;
    }

    public List<SelreNor.WebAPI.DBModel.WorkOrder> WorkOrderDetailList
    {
        get;
        set;
    }

    public List<SelreNor.WebAPI.DBModel.Division> DivisionDetailList
    {
        get;
        set;
    }
 }

/// <summary>
/// Its non-nullable fields fall back to 0 or DateTime.MinValue when a request leaves them out.
/// </summary>
public class JobFilter
{
    public Int32 DivisionID
    {
        get;
        set;
    }

    public string Client
    {
        get;
        set;
    }

    public string Status
    {
        get;
        set;
    }

    public DateTime jobDate
    {
        get;
        set;
    }

     

    public Int32 ProjectManagerID
    {
        get;
        set;
    }
}

/// <summary>
/// Both values are free-form strings with no checks made here.
/// </summary>
public class GeneralParam
{
    public string queueFor
    {
        get;
        set;
    }

    public string queueStatus
    {
        get;
        set;
    }
}

/// <summary>
/// The week, month and year flags are independent booleans, so nothing here stops more than one
/// being set.
/// </summary>
public class JobMapSearch
{
    public Int32 UserID
    {
        get;
        set;
    }

    public string Status
    {
        get;
        set;
    }

    public DateTime FromDate
    {
        get;
        set;
    }

    public DateTime ToDate
    {
        get;
        set;
    }

    public bool IsWeek
    {
        get;
        set;
    }

    public bool IsMonth
    {
        get;
        set;
    }

    public bool IsYear
    {
        get;
        set;
    }
}
/// <summary>
/// ChartType is an unchecked string that picks the chart to build.
/// </summary>
public class ChartFilter
{
    public DateTime FromDate
    {
        get;
        set;
    }

    public DateTime ToDate
    {
        get;
        set;
    }

    public Int32 UserID
    {
        get;
        set;
    }

    public Int32 DivisionID
    {
        get;
        set;
    }

    public string ChartType
    {
        get;
        set;
    }
}
/// <summary>
/// OrderBy and OrderDir are passed on as strings, with no check against allowed columns or
/// directions.
/// </summary>
public class WorkOrderFilter
{
    public Int32 ProjectManagerID
    {
        get;
        set;
    }

    public string WorkOrderNo
    {
        get;
        set;
    }

    public string OrderBy
    {
        get;
        set;
    }

    public string OrderDir
    {
        get;
        set;
    }

    /// <summary>
    /// Page and PageSize are nullable, so a missing value can be told apart from zero.
    /// </summary>
    public Int32? Page
    {
        get;
        set;
    }

    public Int32? PageSize
    {
        get;
        set;
    }
}

/// <summary>
/// Each slice is a double and is not normalised here.
/// </summary>
public class ChartPIEChart
{
    public double Scheduled
    {
        get;
        set;
    }

    public double Assigned
    {
        get;
        set;
    }

    public double Complete
    {
        get;
        set;
    }


}
