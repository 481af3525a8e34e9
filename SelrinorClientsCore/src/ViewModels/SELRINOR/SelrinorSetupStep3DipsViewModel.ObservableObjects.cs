/*
 * Holds the bindable state of the DIP switch page. The two visibility flags raise change
 * notifications when set, while the switch grid and the text properties are read-only. The grid
 * and the switch lists are created once per instance: InitializeAsync refills them, and
 * NextAdvAsync reads switch values from the lists by index.
 */
using Selrinor.Clients.Core.DataServices.Base;
using Selrinor.Clients.Core.Services;
using Selrinor.Clients.Core.ViewModels.Base;
using Selrinor.Clients.Core.Views;
using System.Collections.Generic;

namespace Selrinor.Clients.Core.ViewModels.SELRINOR
{
    public partial class SelrinorSetupStep3DipsViewModel : ViewModelBase
    {
        #region Observable Objects
        private bool _gridisvisible;
        private bool _isbackarrowvisible;

        /// <summary>
        /// The text comes from app resources, and there is no setter, so no change notification is
        /// ever raised for it.
        /// </summary>
        public string MatchSwitches
        {
            get { return Resources.AppResources.match_switches_in_product; }
        }

        public bool GridIsVisible
        {
            get
            {
                return _gridisvisible;
            }

            set
            {
                _gridisvisible = value;
                RaisePropertyChanged(() => GridIsVisible);
            }
        }

        public bool IsBackArrowVisible
        {
            get
            {
                return _isbackarrowvisible;
            }

            set
            {
                _isbackarrowvisible = value;
                RaisePropertyChanged(() => IsBackArrowVisible);
            }
        }

        /// <summary>
        /// The grid reference never changes, so a bound view sees children that InitializeAsync
        /// clears and re-adds without a property notification.
        /// </summary>
        private Xamarin.Forms.Grid _controldipsgrid = new Xamarin.Forms.Grid();
        public Xamarin.Forms.Grid ControlDipsGrid
        {
            get
            {
                return _controldipsgrid;
            }
        }

        public string NextButtonText
        {
            get { return Resources.AppResources.next_button_text; }
        }

        private OnOffTextView _onofftextv = new OnOffTextView();
        private PlusMinusTextView _plusminustextv = new PlusMinusTextView();
        /// <summary>
        /// Each initialization fills only the list matching DipPositions, and index i holds switch
        /// i + 1.
        /// </summary>
        private List<TwoPositionSwitchView> _twoposswitches = new List<TwoPositionSwitchView>();
        private List<ThreePositionSwitchView> _threeposswitches = new List<ThreePositionSwitchView>();
        #endregion
    }
}
