using System;
using System.Collections.Generic;
using Caliburn.Micro;
using SpinFire.Graphics.Models.Markups;
using SpinFire.Viewer.Messages;
using SpinFire.Viewer.ViewModels.Markups;
using Xunit;

namespace SpinFire.Tests.Viewer
{
    public class NoteDeleteTests
    {
        private class Events : IEventAggregator
        {
            public readonly List<object> Published = new List<object>();

            public void Subscribe(object subscriber) { }

            public void Unsubscribe(object subscriber) { }

            public void Publish(object message, Action<System.Action> marshal) => Published.Add(message);
        }

        private class Note : NoteModel
        {
            public Note() : base(MarkupType.Note3D, null, null) { }
        }

        private class StickyNoteItemViewModel : NoteItemViewModel
        {
            public StickyNoteItemViewModel(IEventAggregator events, NoteModel note) : base(events, null, note, null) { }
        }

        [Fact]
        public void DeletingANoteOfADerivedEntryTypeAsksTheNotesGroup()
        {
            var events = new Events();
            var note = new Note();

            new StickyNoteItemViewModel(events, note).Delete(false);

            var message = Assert.IsType<DeleteMarkupMessage<NoteModel>>(Assert.Single(events.Published));
            Assert.Same(note, message.MarkupModel);
        }
    }
}
