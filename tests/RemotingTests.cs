/*
 * Treats ServerRemoting as two one-slot mailboxes: an empty slot reads as !EMPTY!, a second set
 * overwrites the first, and each get empties its slot.
 */
using Xunit;

namespace Ralvanex.NextScreen.Tests
{
	public class RemotingTests
	{
		[Fact]
		public void MessagesAreReadOnce()
		{
			ServerRemoting mailbox = new ServerRemoting();
			Assert.Equal("!EMPTY!", mailbox.GetClientMessage());
			Assert.True(mailbox.SetClientMessage("stop"));
			Assert.True(mailbox.SetServerMessage("reload"));
			Assert.True(mailbox.SetServerMessage("restart"));
			Assert.Equal("stop", mailbox.GetClientMessage());
			Assert.Equal("!EMPTY!", mailbox.GetClientMessage());
			Assert.Equal("restart", mailbox.GetServerMessage());
			Assert.Equal("!EMPTY!", mailbox.GetServerMessage());
		}
	}
}
