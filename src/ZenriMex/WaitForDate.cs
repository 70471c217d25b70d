using System;

namespace ZenriMex
{
	/// <summary>
	/// Time left until the next given day of the week at the given hour, by server time.
	/// WaitTick is in milliseconds; when that moment is now, the wait is a full week.
	/// </summary>
	public class WaitForDate
	{
		int m_WaitTick;

		public WaitForDate(DayOfWeek dayOfWeek, int hour)
		{
			DateTime now = ServerTime.Now;
			int days = ((int)dayOfWeek - (int)now.DayOfWeek + 7) % 7;
			DateTime target = now.Date.AddDays(days).AddHours(hour);
			if (target <= now)
				target = target.AddDays(7);

			m_WaitTick = (int)(target - now).TotalMilliseconds;
		}

		public int WaitTick
		{
			get { return m_WaitTick; }
		}
	}
}
