/*
 * Stores message counters per box and derives an unread total and page counts from the stored
 * totals. The three page methods share one ceiling-division helper.
 */
using System;

[Serializable]
public class MessageStatistics
{
    public int Id;
    public int InboxMaxId;
    public int ReportMaxId;
    public int OutboxMaxId;
    public int SysMaxId;
    public int UnReadInobxCount;
    public int UnReadReportCount;

    //收件箱,发件箱,战报一共有多少条数据
    public int AllInboxCount;
    public int AllOutBoxCount;
    public int AllReportCount;

    //计算总的未读数
    public virtual int UnreadCount
    {
        get
        {
            // Only inbox and report unread counts are summed; outbox and system counts are not
            // included.
            return UnReadInobxCount + UnReadReportCount;
        }
    }
    //计算收件箱页数
    public virtual int InboxPageCount(int pageSize)
    {
        return this._CountPage(AllInboxCount, pageSize);
    }
    //计算发件箱页数
    public virtual int OutboxPageCount(int pageSize)
    {
        return this._CountPage(AllOutBoxCount, pageSize);
    }

    //计算战报页数
    public virtual int ReportPageCount(int pageSize)
    {
        return this._CountPage(AllReportCount, pageSize);
    }
    //私有方法
    private int _CountPage(int count, int size)
    {
        // Rounds up: count 25 with size 10 gives 2 full pages plus 1 partial, so 3; count 20 gives
        // 2. A size of zero throws DivideByZeroException.
        return (count % size != 0) ? (count / size + 1) : (count / size);
    }
}
