/*
 * Checks how screen events are read from XML elements, written back, compared, copied and used as
 * wait events on a screen. Read loads one element and hands its navigator to SetProperties. Write
 * serialises an event through an XmlTextWriter and returns the text. Most checks read a literal
 * element, inspect its properties and sometimes write it back. The screen checks then insert and
 * remove wait events and follow how contentFinishedBehavior tracks the wait list.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using Ralvanex.NextScreen.NextScreenAuthor;
using Xunit;

namespace Ralvanex.NextScreen.Tests
{
	public class EventTests
	{
		private static ScreenEvent Read(string element)
		{
			XmlDocument doc = new XmlDocument();
			doc.LoadXml(element);
			System.Xml.XPath.XPathNavigator nav = doc.CreateNavigator();
			// SetProperties is given the navigator positioned on the event element itself, not on
			// the document root, hence the move to the first child.
			nav.MoveToFirstChild();
			ScreenEvent se = new ScreenEvent();
			Assert.True(se.SetProperties(nav));
			return se;
		}

		private static string Write(ScreenEvent se)
		{
			StringWriter text = new StringWriter();
			XmlTextWriter xml = new XmlTextWriter(text);
			se.WriteToXML(xml);
			// Flush pushes the writer's buffered output into the StringWriter before its text is
			// taken.
			xml.Flush();
			return text.ToString();
		}

		[Fact]
		public void EventRoundTripsThroughXml()
		{
			// Element and attribute names are given in mixed case and are still accepted. The id
			// 12#3 splits into ScreenId 12 and ScreenSequenceNumber 3, the non-numeric x in seq is
			// dropped, and action splits on semicolons.
			ScreenEvent se = Read("<Raise Type='Clicked' id='12#3' seq='1,x,3' value='V' action='start;goto' local='TRUE' other='1'/>");
			Assert.Equal(ScreenEvent.Directions.Raise, se.Direction);
			Assert.Equal(ScreenEvent.EventTypes.Clicked, se.EventType);
			Assert.Equal(12, se.ScreenId);
			Assert.Equal(3, se.ScreenSequenceNumber);
			Assert.Equal(new List<int> { 1, 3 }, se.SeqNumList);
			Assert.Equal(new List<string> { "start", "goto" }, se.ActionList);
			Assert.True(se.Local);

			string xml = Write(se);
			// Writing lower-cases the element, the type and the local value, and emits seq with
			// only the numbers that survived reading. The unrecognised other attribute is not
			// kept.
			Assert.Equal("<raise type=\"clicked\" id=\"12#3\" seq=\"1,3\" value=\"V\" action=\"start;goto\" local=\"true\" />", xml);
			ScreenEvent back = Read(xml);
			Assert.True(back.isMatch(se));
			Assert.True(back.Local);
		}

		[Fact]
		public void UnknownEventsAreNeitherReadNorWritten()
		{
			XmlDocument doc = new XmlDocument();
			doc.LoadXml("<shout type='clicked'/>");
			System.Xml.XPath.XPathNavigator nav = doc.CreateNavigator();
			nav.MoveToFirstChild();
			// The unrecognised element name shout is rejected, and an event made with the default
			// constructor writes nothing at all.
			Assert.False(new ScreenEvent().SetProperties(nav));
			Assert.Equal("", Write(new ScreenEvent()));
		}

		[Fact]
		public void MatchIgnoresOrderAndCase()
		{
			ScreenEvent a = Read("<listen type='finished' id='2' seq='1,2' value='abc' action='start;WAIT'/>");
			// Sequence numbers and actions match in any order, value and action text match without
			// regard to case, and local takes no part in the match.
			Assert.True(a.isMatch(Read("<listen type='finished' id='2' seq='2,1' value='ABC' action='wait;start' local='true'/>")));
			// The list start;start fails against start;WAIT, so each action must be accounted for
			// rather than merely contained.
			Assert.False(a.isMatch(Read("<listen type='finished' id='2' seq='1,2' value='abc' action='start;start'/>")));
			// A sequence suffix in the id, or a different direction, is enough to fail the match.
			Assert.False(a.isMatch(Read("<listen type='finished' id='2#1' seq='1,2' value='abc' action='start;wait'/>")));
			Assert.False(a.isMatch(Read("<raise type='finished' id='2' seq='1,2' value='abc' action='start;wait'/>")));

			ScreenEvent copy = new ScreenEvent();
			// CopyTo fills the target passed by ref with a separate action list, so adding to the
			// source afterwards leaves the copy at two actions.
			a.CopyTo(ref copy);
			Assert.True(copy.isMatch(a));
			a.ActionList.Add("hide");
			Assert.Equal(2, copy.ActionList.Count);
		}

		[Fact]
		public void WaitEventsSwitchContentBehaviour()
		{
			ScreenObject screen = new ScreenObject();
			ScreenEvent finished = Read("<raise type='finished'/>");
			// The same event, inserted once with the screen id as a string and once as an int, is
			// stored only once. Adding a wait event sets the finished behaviour to Wait.
			screen.InsertWaitEvent(finished, "4");
			screen.InsertWaitEvent(finished, 4);
			Assert.Equal(ScreenObject.ContentBehaviors.Wait, screen.contentFinishedBehavior);
			// The stored wait event is a listen event with the single action gotoNext, although a
			// raise event was passed in.
			ScreenEvent wait = Assert.Single(screen.getWaitEvent("4"));
			Assert.Equal(ScreenEvent.Directions.Listen, wait.Direction);
			Assert.Equal(new List<string> { "gotoNext" }, wait.ActionList);
			Assert.Empty(screen.getWaitEvent("x"));

			// Removing an event type that was never inserted leaves the list and the Wait
			// behaviour unchanged. Removing the last one empties the list and returns the
			// behaviour to Unknown.
			screen.RemoveWaitEvent(Read("<raise type='clicked'/>"), 4);
			Assert.Equal(ScreenObject.ContentBehaviors.Wait, screen.contentFinishedBehavior);
			screen.RemoveWaitEvent(new List<ScreenEvent> { finished }, "4");
			Assert.Empty(screen.waitEventList);
			Assert.Equal(ScreenObject.ContentBehaviors.Unknown, screen.contentFinishedBehavior);
		}

		[Fact]
		public void ShallowCopyIsEqualWithSeparateEvents()
		{
			ScreenObject screen = new ScreenObject();
			screen.screenID = "1";
			screen.raiseEventList.Add(Read("<raise type='started' id='2'/>"));
			screen.InsertWaitEvent(Read("<raise type='finished'/>"), 3);

			// ShallowCopy still gives the copy its own event objects and its own wait list. Edits
			// on the copy, and clearing its list, do not reach the original, and the cleared copy
			// no longer compares equal.
			ScreenObject copy = screen.ShallowCopy();
			Assert.True(copy.CompareTo(screen));
			Assert.Equal(ScreenEvent.EventTypes.Started, Assert.Single(copy.getRaiseEvent(ScreenEvent.EventTypes.Started)).EventType);
			copy.raiseEventList[0].ActionList.Add("show");
			Assert.Empty(screen.raiseEventList[0].ActionList);
			copy.waitEventList.Clear();
			Assert.Single(screen.waitEventList);
			Assert.False(copy.CompareTo(screen));

			screen.doDrag = true;
			// A screen rebuilt from GetObjectBase keeps the wait list, the Wait behaviour and the
			// doDrag flag.
			ScreenObject fromBase = new ScreenObject(screen.GetObjectBase());
			Assert.Equal(ScreenObject.ContentBehaviors.Wait, fromBase.contentFinishedBehavior);
			Assert.True(fromBase.doDrag);
			Assert.Single(fromBase.waitEventList);
		}
	}
}
