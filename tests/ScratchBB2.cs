using System.IO;
using Xunit;
public class ScratchBB2
{
	[Fact]
	public void Steps()
	{
		var log = new StringWriter();
		Handheld h = Play.Start();
		foreach (var l in new[]{"wait 9", "start", "right", "right", "right", "right", "right", "right", "start", "wait 0.5"})
			log.Write("> " + l + "\n" + h.Type(l));
		File.WriteAllText("/tmp/bb/log2.txt", log.ToString());
	}
}
