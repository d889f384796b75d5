/*
 * Tests XMLRibbonBinder, which links ribbon control ids to commands on a view model. It uses three
 * fakes: an ICommand driven by hand, an Observable model that exposes it, and an IRibbonUI that
 * records each invalidation. The test calls CanExecute and Execute on the binder by control id. It
 * then checks which ribbon redraws follow when the command raises CanExecuteChanged.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Microsoft.Office.Core;
using Valvobex.Atlas.Wpf.Common.Mvvm;
using Valvobex.Template.Editor.Helpers;
using Xunit;

namespace Valvobex.Template.Editor.Tests
{
    public class RibbonBinderTests
    {
        /// <summary>
        /// A command set by hand: Enabled is the only input to CanExecute, and Runs counts how many
        /// calls reached Execute.
        /// </summary>
        private sealed class Command : ICommand
        {
            public bool Enabled;
            public int Runs;

            public event EventHandler CanExecuteChanged;

            public bool CanExecute(object parameter) => Enabled;

            public void Execute(object parameter) => Runs++;

            /// <summary>
            /// The flag is set before the event is raised, so a handler that calls CanExecute in
            /// response already sees the new value.
            /// </summary>
            public void Change(bool enabled)
            {
                Enabled = enabled;
                CanExecuteChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// The command is exposed twice: as the concrete type so the test can drive it, and as an
        /// ICommand named with the Command suffix so the binder can find it by name.
        /// </summary>
        private sealed class RibbonModel : Observable
        {
            public Command InsertThermalImage { get; } = new Command();
            public ICommand InsertThermalImageCommand => InsertThermalImage;
        }

        /// <summary>
        /// Invalidate is logged as "*" so whole-ribbon and per-control redraws can be told apart
        /// and ordered in one list.
        /// </summary>
        private sealed class Ribbon : IRibbonUI
        {
            public readonly List<string> Invalidated = new List<string>();
            public void Invalidate() => Invalidated.Add("*");
            public void InvalidateControl(string ControlID) => Invalidated.Add(ControlID);
            public void InvalidateControlMso(string ControlID) { }
            public void ActivateTab(string ControlID) { }
        }

        /// <summary>
        /// XMLRibbon hands a button's getEnabled and onAction to the binder: btnX runs the view model's
        /// XCommand only while it can execute, and a change of that re-draws the button.
        /// </summary>
        [Fact]
        public void AButtonReachesItsCommandWhileTheCommandCanExecute()
        {
            var model = new RibbonModel();
            var ribbon = new Ribbon();
            var binder = new XMLRibbonBinder(model, ribbon).Bind();

            // Enabled starts false, so the binder must report false and Execute must do nothing,
            // leaving Runs at 0.
            Assert.False(binder.CanExecute("btnInsertThermalImage"));
            binder.Execute("btnInsertThermalImage");
            Assert.Equal(0, model.InsertThermalImage.Runs);

            model.InsertThermalImage.Change(true);
            // One Change causes a full Invalidate first and then the button's own redraw;
            // Assert.Equal checks that order.
            Assert.Equal(new[] { "*", "btnInsertThermalImage" }, ribbon.Invalidated);
            Assert.True(binder.CanExecute("btnInsertThermalImage"));
            binder.Execute("btnInsertThermalImage");
            Assert.Equal(1, model.InsertThermalImage.Runs);

            // Neither a toggle id nor an unknown id may reach the command, so Runs stays at 1.
            binder.Execute("tgbInsertThermalImage");
            Assert.False(binder.CanExecute("btnInsertUnknown"));
            Assert.Equal(1, model.InsertThermalImage.Runs);
        }
    }
}
