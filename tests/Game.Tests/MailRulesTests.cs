/*
 * Pages round up (25 inbox mails at 10 a page give 3, 20 reports give 2, none give 0) and unread
 * adds inbox and reports only (2 + 3 = 5).
 */
using Xunit;

public class MailRulesTests
{
	[Fact]
	public void PagesRoundUpAndUnreadCountsInboxAndReportsOnly()
	{
		var stats = new MessageStatistics { AllInboxCount = 25, AllReportCount = 20, AllOutBoxCount = 0, UnReadInobxCount = 2, UnReadReportCount = 3 };
		Assert.Equal(3, stats.InboxPageCount(10));
		Assert.Equal(2, stats.ReportPageCount(10));
		Assert.Equal(0, stats.OutboxPageCount(10));
		Assert.Equal(5, stats.UnreadCount);
	}
}
