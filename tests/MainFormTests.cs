/*
 * One test a job, each driving MainForm as a person does, then the rules those jobs rest on:
 * category normalizing, the empty-title and blank-name refusals, and the No answer to a delete.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Windows.Forms;
using PromptMaster;
using Xunit;

namespace PromptMaster.Tests
{
    public class MainFormTests : FormTest
    {
        static Prompt P(string title, string text, string category) { return new Prompt(title, text, category); }

        static void FillPromptDialog(Form f, string title, string text, string category)
        {
            List<TextBox> boxes = FindAll<TextBox>(f);
            boxes.Find(t => !t.Multiline).Text = title;
            boxes.Find(t => t.Multiline).Text = text;
            FindAll<ComboBox>(f)[0].Text = category;
            Click(Find<NeonButton>(f, "OK"));
        }

        void ManageCategory(string category, string newName, string button)
        {
            WhenDialog(f =>
            {
                FindAll<ListBox>(f)[0].SelectedItem = category;
                FindAll<TextBox>(f)[0].Text = newName;
                Click(Find<NeonButton>(f, button));
                Click(Find<NeonButton>(f, "Close"));
            });
            Click(Find<NeonButton>(Form, "+/-"));
        }

        [Fact]
        public void Start_ShowsHeaderChipsAndOneCardPerPrompt_OrTheEmptyLabel()
        {
            Open();
            Assert.Equal("Prompt Master", Form.Text);
            Label cue = Find<Label>(Form, "Search...");
            Assert.True(cue.Visible);
            // The cue stands in front of the search box, or it could never be seen.
            Assert.True(cue.Parent.Controls.GetChildIndex(cue) < cue.Parent.Controls.GetChildIndex(FindAll<TextBox>(Form)[0]));
            Assert.Empty(Cards());
            Assert.True(Find<Label>(Form, "No prompts match. Click \"+ New Prompt\" to create one.").Visible);

            // Categories are trimmed, blank ones are "General", and case-only variants share a chip.
            Seed(P("A", "a", "Code"), P("B", "b", " code "), P("C", "c", "  "), P("D", "d", null));
            Open();
            Assert.Equal(new[] { "All", "Code", "General" }, ChipLabels());
            Assert.NotNull(Find<NeonButton>(Form, "+/-"));
            Assert.NotNull(Find<NeonButton>(Form, "+ New Prompt"));
            Assert.Equal(new[] { "A", "B", "C", "D" }, Cards().ConvertAll(c => c.Prompt.Title));
            Assert.False(Find<Label>(Form, "No prompts match. Click \"+ New Prompt\" to create one.").Visible);
        }

        [Fact]
        public void Create_PutsTheNewCardFirstAddsItsChipAndSaves()
        {
            Seed(P("Old", "o", "Code"));
            Open();
            ClickChip("Code");
            string preset = null;
            WhenDialog(f =>
            {
                preset = FindAll<ComboBox>(f)[0].Text;
                FillPromptDialog(f, "New one", "Some text", "Writing");
            });
            Click(Find<NeonButton>(Form, "+ New Prompt"));

            Assert.Equal("Code", preset);
            Assert.Contains("Writing", ChipLabels());
            Assert.Equal("New one", Saved()[0].Title);
            Assert.Equal("Writing", Saved()[0].Category);
            Assert.Equal("Some text", Saved()[0].Text);
        }

        [Fact]
        public void Create_WithAnEmptyTitle_KeepsTheDialogOpenAndAddsNothing()
        {
            Open();
            string preset = null;
            bool stillOpen = false, told = false;
            WhenDialog(f =>
            {
                preset = FindAll<ComboBox>(f)[0].Text;
                Click(Find<NeonButton>(f, "OK"));
                stillOpen = f.Visible;
                told = Find<Label>(f, "A title is needed.").Visible;
                Click(Find<NeonButton>(f, "Cancel"));
            });
            Click(Find<NeonButton>(Form, "+ New Prompt"));

            Assert.Equal("General", preset);
            Assert.True(stillOpen);
            Assert.True(told);
            Assert.Empty(Cards());
            Assert.Empty(Saved());
        }

        [Fact]
        public void Edit_ChangesTheCardTheChipsAndTheSavedPrompt()
        {
            Seed(P("Old title", "old text", "Code"));
            Open();
            string seeded = null;
            WhenDialog(f =>
            {
                List<TextBox> boxes = FindAll<TextBox>(f);
                seeded = boxes.Find(t => !t.Multiline).Text + "|" + boxes.Find(t => t.Multiline).Text;
                FillPromptDialog(f, "New title", "new text", "Writing");
            });
            Click(Find<NeonButton>(Cards()[0], "Edit"));

            Assert.Equal("Old title|old text", seeded);
            Assert.Equal("New title", Cards()[0].Prompt.Title);
            Assert.Equal(new[] { "All", "Writing" }, ChipLabels());
            Prompt saved = Saved()[0];
            Assert.Equal("New title|new text|Writing", saved.Title + "|" + saved.Text + "|" + saved.Category);
        }

        [Fact]
        public void Delete_AnsweredNoKeeps_AnsweredYesRemovesAndSaves()
        {
            Seed(P("Keep", "k", "Code"), P("Drop", "d", "Code"));
            Open();
            string question = null;
            WhenDialog(f =>
            {
                // Mono's message box keeps its text in a field of its own, not in a label.
                question = f.Text + ": " + f.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(f);
                Click(Find<Button>(f, "No"));
            });
            Click(Find<NeonButton>(Cards()[1], "Delete"));
            Assert.Equal("Confirm delete: Delete \"Drop\"?", question);
            Assert.Equal(2, Cards().Count);

            WhenDialog(f => Click(Find<Button>(f, "Yes")));
            Click(Find<NeonButton>(Cards()[1], "Delete"));
            Assert.Equal(new[] { "Keep" }, Cards().ConvertAll(c => c.Prompt.Title));
            Assert.Equal(new[] { "Keep" }, Saved().ConvertAll(p => p.Title));
        }

        [Fact]
        public void Copy_PutsTheTextOnTheClipboardAndShowsCopiedForASecond()
        {
            Seed(P("Full", "the prompt text", "Code"), P("Empty", "", "Code"));
            Open();
            NeonButton copy = Find<NeonButton>(Cards()[0], "Copy");
            Click(copy);
            Assert.Equal("the prompt text", Clipboard.GetText());
            Assert.Equal("Copied!", copy.Text);
            Stopwatch sw = Stopwatch.StartNew();
            while (sw.ElapsedMilliseconds < 1500) Application.DoEvents();
            Assert.Equal("Copy", copy.Text);

            // Empty text clears the clipboard instead.
            Click(Find<NeonButton>(Cards()[1], "Copy"));
            Assert.False(Clipboard.ContainsText());
        }

        [Fact]
        public void FilterByChip_ShowsOnlyThatCategory_AllShowsEvery()
        {
            Seed(P("A", "a", "Code"), P("B", "b", "Writing"), P("C", "c", "code"));
            Open();
            ClickChip("Code");
            Assert.Equal(new[] { "A", "C" }, Cards().ConvertAll(c => c.Prompt.Title));
            ClickChip("All");
            Assert.Equal(3, Cards().Count);
        }

        [Fact]
        public void Search_FiltersLiveByTitleTextOrCategory()
        {
            Seed(P("Write SQL query", "select", "Code"), P("Poem", "a sonnet about sql", "Writing"),
                 P("Mail", "hello", "Letters"), P("Other", "x", "Misc"));
            Open();
            Search("  SQL ");
            Assert.Equal(new[] { "Write SQL query", "Poem" }, Cards().ConvertAll(c => c.Prompt.Title));
            Search("LETTER");
            Assert.Equal(new[] { "Mail" }, Cards().ConvertAll(c => c.Prompt.Title));
            Search("nothing like this");
            Assert.Empty(Cards());
            Assert.True(Find<Label>(Form, "No prompts match. Click \"+ New Prompt\" to create one.").Visible);
        }

        [Fact]
        public void ManageCategories_RenameKeepsTheFilter_BlankNameChangesNothing_DeleteMovesToGeneral()
        {
            Seed(P("A", "a", "Code"), P("B", "b", "code"), P("C", "c", "Writing"));
            Open();
            ClickChip("Code");
            ManageCategory("Code", "   ", "Rename");
            Assert.Equal(new[] { "All", "Code", "Writing" }, ChipLabels());

            ManageCategory("Code", "Dev", "Rename");
            Assert.Equal(new[] { "All", "Dev", "Writing" }, ChipLabels());
            Assert.True(Find<CategoryChip>(Form, "Dev").Selected);
            Assert.Equal(new[] { "A", "B" }, Cards().ConvertAll(c => c.Prompt.Title));
            Assert.Equal(new[] { "Dev", "Dev", "Writing" }, Saved().ConvertAll(p => p.Category));

            ManageCategory("Dev", "", "Delete");
            Assert.Equal(new[] { "All", "General", "Writing" }, ChipLabels());
            Assert.True(Find<CategoryChip>(Form, "All").Selected);
            Assert.Equal(3, Cards().Count);
            Assert.Equal(new[] { "General", "General", "Writing" }, Saved().ConvertAll(p => p.Category));
        }

        [Fact]
        public void Prompts_AreThereAgainAtTheNextStart()
        {
            Open();
            WhenDialog(f => FillPromptDialog(f, "Kept", "kept text", "Notes"));
            Click(Find<NeonButton>(Form, "+ New Prompt"));

            Open();
            Prompt p = Cards()[0].Prompt;
            Assert.Equal("Kept|kept text|Notes", p.Title + "|" + p.Text + "|" + p.Category);
            Assert.Contains("Notes", ChipLabels());
        }

        [Fact]
        public void Resize_SwitchesCardsBetweenWideAndStacked()
        {
            Seed(P("A", "a", "Code"));
            Open();
            PromptCard card = Cards()[0];
            Assert.True(card.Wide);
            Assert.Equal(108, card.Height);

            Form.ClientSize = new System.Drawing.Size(640, 760);
            Application.DoEvents();
            Assert.False(card.Wide);
            Assert.Equal(148, card.Height);
            // Stacked cards put the buttons under the text, in a row at the bottom.
            Assert.True(Find<NeonButton>(card, "Copy").Top > card.Height / 2);
        }
    }
}
