/*
 * Drives a five-page safety carousel that is shown before pairing. InitializeAsync builds the page
 * models at positions 0 to 4. It picks the first page's hint text depending on whether the app
 * runs on a simulator and whether Bluetooth is on. Every page shares the same back and next
 * handlers. The view must forward its page-changed event to Handle_CurrentPageChangedAsync, which
 * captures the CarouselPage and records the current position. The next and back handlers then move
 * that position by one and write the new page back to SelectedItem. Pressing next on the last page
 * navigates to the main pairing screen.
 */
using System;
using System.Windows.Input;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using Plugin.BLE;
using FFImageLoading;
using Selrinor.Clients.Core.Resources;
using Selrinor.Clients.Core.Services;
using Selrinor.Clients.Core.ViewModels.Base;
using System.ComponentModel;

namespace Selrinor.Clients.Core.ViewModels.SELRINOR
{
    public class SelrinorSafetyCarouselViewModel : ViewModelBase
    {
		/// <summary>
		/// The carousel control, captured on the first page-change event. Until then, the buttons
		/// change _carouselposition but the view does not move.
		/// </summary>
		private CarouselPage _safetycarouselpage;
		/// <summary>
		/// Index of the page on screen. It is reset to 0 on initialization, and the handlers keep
		/// it within 0 to 4.
		/// </summary>
		private int _carouselposition;

		private ObservableCollection<SafetyCarouselDetailViewModel> _carouseldata = new ObservableCollection<SafetyCarouselDetailViewModel>();
		public ObservableCollection<SafetyCarouselDetailViewModel> CarouselDataSource
		{
			get { return _carouseldata; }
			set { _carouseldata = value; } 
		}

		/// <summary>
		/// Page descriptions are built from spans that render in order. The bold-italic spans mark
		/// the emphasized words inside each sentence.
		/// </summary>
		private FormattedString _ladderString = new FormattedString(){ Spans = {
			new Span{Text = AppResources.safety_ladder_1 }}};
		
		private FormattedString _warningString = new FormattedString(){ Spans = {
	            new Span{Text = AppResources.safety_warning_1 },
			new Span{Text = AppResources.safety_warning_2, FontAttributes = FontAttributes.Bold | FontAttributes.Italic},
				new Span{Text = AppResources.safety_warning_3}}};
		
		private FormattedString _pleaseNoteString = new FormattedString(){ Spans = {
                new Span{Text = AppResources.safety_pleasenote_1 },
				new Span{Text = AppResources.safety_pleasenote_2, FontAttributes = FontAttributes.Bold | FontAttributes.Italic},
				new Span{Text = AppResources.safety_pleasenote_3},
				new Span{Text = AppResources.safety_pleasenote_4, FontAttributes = FontAttributes.Bold | FontAttributes.Italic},
				new Span{Text = AppResources.safety_pleasenote_5}}};
		
		private FormattedString _letsbeginString = new FormattedString(){ Spans = {
			new Span{Text = AppResources.safety_letsbegin_1 }}};
        
        public SelrinorSafetyCarouselViewModel() 
        {
          
        }

        /// <summary>
        /// The sender must be a CarouselPage whose SelectedItem is a SafetyCarouselDetailViewModel,
        /// or the casts throw. The page is stored once, while the position is refreshed on every
        /// change. This keeps swipes and button taps in step.
        /// </summary>
        public async Task Handle_CurrentPageChangedAsync(object sender, EventArgs e) 
        {
			//Set the current page
			if(_safetycarouselpage == null) {
			   _safetycarouselpage = (CarouselPage)sender;
			}
			//Get the position of the current page
			_carouselposition = ((SafetyCarouselDetailViewModel)((CarouselPage)sender).SelectedItem).Position;
        }

        /// <summary>
        /// When the position is below 4, the page advances by one. At 4 the carousel is finished
        /// and the user moves on to pairing. Position 0 is the Bluetooth page. On a real device it
        /// stays put and shows a dialog while Bluetooth is off, checking the live state. On a
        /// simulator that check is skipped. For example, tapping at position 2 gives position 3 and
        /// selects _carouseldata[3].
        /// </summary>
        private async void ButtonClickedAsync(object obj)
		{            
			if (_carouselposition < 4)
			{
                //Checking the bluetooth page
                if(_carouselposition == 0) 
                {
					if (!DependencyService.Get<IPlatformSpecificInterface>().CheckIfSimulator())
					{
						//Bluetooth must be turned on
						if (!CrossBluetoothLE.Current.IsOn)
						{
							DependencyService.Get<IPlatformSpecificInterface>().ShowConfirmDialog("Bluetooth", AppResources.safety_bluetooth_turnon, AppResources.ok_text, null);
						}
						else
						{
							_carouselposition += 1;
							if (_safetycarouselpage != null)
							{
								// Indexing by position works because InitializeAsync adds the
								// items in Position order 0 to 4, so _carouseldata[n].Position
								// equals n.
								_safetycarouselpage.SelectedItem = _carouseldata[_carouselposition];
							}
						}
					}
					else
					{
						_carouselposition += 1;
			    		if(_safetycarouselpage != null)
						{
							_safetycarouselpage.SelectedItem = _carouseldata[_carouselposition];
						}
					}
			   }
			   else
			   {
				   _carouselposition += 1;
				   if(_safetycarouselpage != null)
				   {
					   _safetycarouselpage.SelectedItem = _carouseldata[_carouselposition];
				   }
			   }
			} 
			else
			{
				await NavigationService.NavigateToAsync<SelrinorMainPairingViewModel>();
			}
		}

        /// <summary>
        /// Steps back one page. At position 0 it does nothing, and that page also hides its back
        /// arrow.
        /// </summary>
        private async void BackArrowAsync(object obj) 
        {
            if(_carouselposition >= 1) 
            {
				_carouselposition -= 1;
				if (_safetycarouselpage != null)
				{
					_safetycarouselpage.SelectedItem = _carouseldata[_carouselposition];
				}
            } 
        }
        		
        public override async Task InitializeAsync(object navigationData)
        {
			IsBusy = true;

			// An empty description shared by whichever variant of the Bluetooth page is added.
			var emptyDescription = new FormattedString{ Spans = { }};
			
            _carouselposition = 0;

			// On a simulator, the Bluetooth state is not read. The first page shows a simulator
			// notice as its hyperlink text instead.
			if (DependencyService.Get<IPlatformSpecificInterface>().CheckIfSimulator())
			{
				_carouseldata.Add(new SafetyCarouselDetailViewModel
				{
					PageTitle = AppResources.safety_bluetooth_title,
					IsBackArrowVisible = false,
					BackArrowTapped = new Command(BackArrowAsync),
					ButtonClickCommand = new Command(ButtonClickedAsync),
					HyperLinkText = "Running on simulator!!!",
					HasHyperLink = true,

					PageDescription = emptyDescription,
					Position = 0,
					Picture = "xnewbluetooth"
				});
			}
			else
			{
				// The Bluetooth state is read once, at initialization. If Bluetooth is off, the
				// first page shows the turn-on hint. The button handler checks the state again
				// when it is tapped.
				if (CrossBluetoothLE.Current.IsOn)
				{
					_carouseldata.Add(new SafetyCarouselDetailViewModel
					{
						PageTitle = AppResources.safety_bluetooth_title,
						IsBackArrowVisible = false,
						BackArrowTapped = new Command(BackArrowAsync),
						ButtonClickCommand = new Command(ButtonClickedAsync),
						HasHyperLink = false,

						PageDescription = emptyDescription,
						Position = 0,
						Picture = "xnewbluetooth"
					});
				}
				else
				{
					_carouseldata.Add(new SafetyCarouselDetailViewModel
					{
						PageTitle = AppResources.safety_bluetooth_title,
						IsBackArrowVisible = false,
						BackArrowTapped = new Command(BackArrowAsync),
						ButtonClickCommand = new Command(ButtonClickedAsync),
						HyperLinkText = AppResources.safety_bluetooth_turnon,
						HasHyperLink = true,

						PageDescription = emptyDescription,
						Position = 0,
						Picture = "xnewbluetooth"
					});
				}
			}

            _carouseldata.Add(new SafetyCarouselDetailViewModel
            {
                PageTitle = AppResources.safety_ladder_title,
				IsBackArrowVisible = true,
				BackArrowTapped = new Command(BackArrowAsync),
				ButtonClickCommand = new Command(ButtonClickedAsync),
				HasHyperLink = false,

                PageDescription = _ladderString,
				Position = 1,
				Picture = "xnewladder"
            });

            _carouseldata.Add(new SafetyCarouselDetailViewModel
            {
                PageTitle = AppResources.safety_warning_title,
				IsBackArrowVisible = true,
				BackArrowTapped = new Command(BackArrowAsync),
				ButtonClickCommand = new Command(ButtonClickedAsync),
				HasHyperLink = false,

                PageDescription = _warningString,
				Position = 2,
                Picture = "garageclosing"
            });

            _carouseldata.Add(new SafetyCarouselDetailViewModel
            {
                PageTitle = AppResources.safety_pleasenote_title,
				IsBackArrowVisible = true,
				BackArrowTapped = new Command(BackArrowAsync),
				ButtonClickCommand = new Command(ButtonClickedAsync),
				HasHyperLink = false,

                PageDescription = _pleaseNoteString,
				Position = 3,
                Picture = "xnewphoteye"
            });

            _carouseldata.Add(new SafetyCarouselDetailViewModel
            {
				PageTitle = AppResources.safety_letsbegin_title,
				IsBackArrowVisible = true,
				BackArrowTapped = new Command(BackArrowAsync),
				ButtonClickCommand = new Command(ButtonClickedAsync),
				HasHyperLink = false,

				PageDescription = _letsbeginString,
				Position = 4,
				Picture = "arqinmirror"
			});
			// Preloads two compiled images before clearing IsBusy, so the busy flag covers their
			// loading too.
			await ImageService.Instance.LoadCompiledResource("arqenterlearnmode").PreloadAsync();
			await ImageService.Instance.LoadCompiledResource("newdipimage").PreloadAsync();
			IsBusy = false;
        }

        public override async Task DeInitializeAsync()
        {
        }
    }

	/// <summary>
	/// Model for one carousel page. Only HyperLinkText, HasHyperLink, PageTitle and PageDescription
	/// raise PropertyChanged. The other properties are plain auto-properties, so a view bound to
	/// them picks up only the values present when it binds.
	/// </summary>
	public class SafetyCarouselDetailViewModel : INotifyPropertyChanged
	{
		public int Position { get; set; }

		public string ButtonText { get; set; }

		public string Picture { get; set; }

        public ICommand ButtonClickCommand { get; set; }

		public bool IsBackArrowVisible { get; set; }
		public ICommand BackArrowTapped { get; set; }
		public ICommand LabelHyperlinkTapped { get; set; }

		private string _hyperlinktext;
		public string HyperLinkText
		{
			get { return _hyperlinktext; }
			set
			{
				_hyperlinktext = value;
				RaisePropertyChangedEvent("HyperLinkText");
			}
		}

		private bool _hashyperlink;
		public bool HasHyperLink
		{
			get { return _hashyperlink; }
			set
			{
				_hashyperlink = value;
				RaisePropertyChangedEvent("HasHyperLink");
			}
		}

		private string _pagetitle;
		public string PageTitle
		{
			get { return _pagetitle; }
			set
			{
				_pagetitle = value;
				RaisePropertyChangedEvent("PageTitle");
			}
		}

		private FormattedString _pagedescription;
		public FormattedString PageDescription
		{
			get { return _pagedescription; }
			set
			{
				_pagedescription = value;
				RaisePropertyChangedEvent("PageDescription");
			}
		}

		/// <summary>
		/// Raises PropertyChanged with the given name when there are subscribers, and does nothing
		/// otherwise. The name passed must match the property name exactly for bindings to refresh.
		/// </summary>
		protected void RaisePropertyChangedEvent(string propertyName)
		{
			if (PropertyChanged != null)
			{
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;
	}
}
