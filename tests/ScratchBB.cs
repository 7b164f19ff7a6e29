using System.IO;
using System.Linq;
using Xunit;

public class ScratchBB
{
	[Fact]
	public void AutoPlay()
	{
		var log = new StringWriter();
		Handheld h = Play.Start();
		h.Type("wait 9", "start", "right", "right", "right", "right", "right", "right");
		string lv = System.Environment.GetEnvironmentVariable("BB_LEVEL");
		int levels = lv == null ? 0 : int.Parse(lv);
		for (int i = 0; i < levels; i++) h.Type("level");
		string s = h.Type("start", "wait 0.5", "enter");
		bool miss = System.Environment.GetEnvironmentVariable("BB_MISS") != null;
		string prevLevel = Play.Line(s, "Level:");
		for (int t = 0; t < 6000; t++)
		{
			s = h.Type("wait 0.05");
			int ball = -1;
			for (int y = 1; y <= 6 && ball < 0; y++)
				for (int x = 0; x < 10; x++) if (Play.At(s, x, y)) { ball = x; break; }
			int left = Enumerable.Range(0, 10).FirstOrDefault(x => Play.At(s, x, 0));
			if (!miss && ball >= 0 && Play.At(s, left, 0) && !Play.At(s, left + 3, 0) == false)
			{
				if (ball < left + 1) s = h.Type("left");
				else if (ball > left + 2) s = h.Type("right");
			}
			string lvl = Play.Line(s, "Level:"); string lives = Play.Line(s, "lives:");
			if (lvl != prevLevel || t % 200 == 0 || s.Contains("menu: finish")) { log.WriteLine($"t={t} {lvl} {lives} {Play.Line(s, "score:")}"); log.Write(s); prevLevel = lvl; }
			if (s.Contains("menu: finish")) break;
			if (s.Contains("error")) { log.Write(s); break; }
		}
		File.WriteAllText("/tmp/bb/log.txt", log.ToString());
	}
}
