/*
 * Three-position switch control that keeps the selected position as an index 0, 1 or 2 and shows
 * it through bound per-position dot and background properties. A tap runs the ThreeButtonDIPPos
 * command with the tapped position as its parameter; Button3DipSwitched picks the new index,
 * stores it, then shows the matching dot on a white background while the other two go dark gray.
 * Each property setter raises PropertyChanged with a name taken from a lambda through
 * GetMemberInfo. SwitchValue translates the index into the Constants ternary switch states for
 * callers.
 */
using System;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Xamarin.Forms.Xaml;
using Xamarin.Forms;
using Selrinor.Clients.Core.Helpers;


namespace Selrinor.Clients.Core.Views
{
    public partial class ThreePositionSwitchView : ContentView
    {
        /// <summary>
        /// Selected position index; starts at 0, which the constructor's visuals match.
        /// </summary>
        int _threepositioncurrentvalue;
        bool _zeroBlueDot;
        bool _oneBlueDot;
        bool _twoBlueDot;

        Color _zerobgcolor;
        Color _onebgcolor;
        Color _twobgcolor;

        /// <summary>
        /// A new Command is built on every read; the tapped position arrives as the command
        /// parameter.
        /// </summary>
        public ICommand ThreeButtonDIPPos =>
            new Command(Button3DipSwitched);

        public ThreePositionSwitchView()
        {
            InitializeComponent();
            // Puts the visuals in position 0 so they agree with the index field's default of 0.
            // Each resource key must exist and hold a Color for the casts to succeed.
            ZeroBlueDot = true;
            OneBlueDot = false;
            TwoBlueDot = false;
            ZeroBGColor = (Color)Application.Current.Resources["WhiteColor"];
            OneBGColor = (Color)Application.Current.Resources["DarkGrayColor"];
            TwoBGColor = (Color)Application.Current.Resources["DarkGrayColor"];
        }


        
        /// <summary>
        /// Maps index 0 to Off, 1 to Plus and 2 to Minus; any other index yields the literal 0. No
        /// PropertyChanged is raised for this property, so bindings to it are not refreshed by this
        /// class.
        /// </summary>
        public int SwitchValue
        {
            get
            {
                int returnval;

                switch (_threepositioncurrentvalue)
                {
                    case 0:
                        returnval = Constants.SwitchStates.Ternary.Off;
                        break;
                    case 1:
                        returnval = Constants.SwitchStates.Ternary.Plus;
                        break;
                    case 2:
                        returnval = Constants.SwitchStates.Ternary.Minus;
                        break;
                    default:
                        returnval = 0;
                        break;
                }
                return returnval;
            }
        }

        void Button3DipSwitched(object obj)
        {
            int newvalue;
            int clickedvalue;

            // The parameter is turned into text and parsed, so it must be numeric; a non-numeric
            // value makes int.Parse throw.
            clickedvalue = int.Parse(obj.ToString());

            // Tapping the current position: at 0 it moves to 1, at 1 or 2 it goes back to 0.
            // Example: current 2, tap 2, new value 0.
            if ((clickedvalue == _threepositioncurrentvalue) && (clickedvalue == 0))
            {
                newvalue = 1;
            }

            else if ((clickedvalue == _threepositioncurrentvalue) && (clickedvalue == 1))
            {
                newvalue = 0;
            }
            else if ((clickedvalue == _threepositioncurrentvalue) && (clickedvalue == 2))
            {
                newvalue = 0;
            }
            else if (clickedvalue != _threepositioncurrentvalue)
            {
                // Tapping any other position selects it directly. Example: current 0, tap 2, new
                // value 2.
                newvalue = clickedvalue;
            }
            else    // Return To Default Value
            {
                // Reached only when the tapped value equals the current one and lies outside 0 to
                // 2.
                newvalue = 0;
            }

            // Stored before the visual properties change, so a PropertyChanged handler that reads
            // SwitchValue already sees the new position.
            _threepositioncurrentvalue = newvalue;
 

            // Exactly one dot is shown and its background is white; the other two are dark gray.
            if (newvalue == 0)
            {
                ZeroBlueDot = true;
                OneBlueDot = false;
                TwoBlueDot = false;
                ZeroBGColor = (Color)Application.Current.Resources["WhiteColor"];
                OneBGColor = (Color)Application.Current.Resources["DarkGrayColor"];
                TwoBGColor = (Color)Application.Current.Resources["DarkGrayColor"];
            }
            else if (newvalue == 1)
            {
                ZeroBlueDot = false;
                OneBlueDot = true;
                TwoBlueDot = false;
                ZeroBGColor = (Color)Application.Current.Resources["DarkGrayColor"];
                OneBGColor = (Color)Application.Current.Resources["WhiteColor"];
                TwoBGColor = (Color)Application.Current.Resources["DarkGrayColor"];
            }
            else    // switch position 2
            {
                // Any index other than 0 or 1 lands here and shows position 2.
                ZeroBlueDot = false;
                OneBlueDot = false;
                TwoBlueDot = true;
                ZeroBGColor = (Color)Application.Current.Resources["DarkGrayColor"];
                OneBGColor = (Color)Application.Current.Resources["DarkGrayColor"];
                TwoBGColor = (Color)Application.Current.Resources["WhiteColor"];
            }
            
        }

        public bool ZeroBlueDot
        {
            get => _zeroBlueDot;
            set
            {
                // Setters raise PropertyChanged on every assignment, even when the value is
                // unchanged.
                _zeroBlueDot = value;
                RaisePropertyChanged(() => ZeroBlueDot);
            }
        }

        public bool OneBlueDot
        {
            get => _oneBlueDot;
            set
            {
                _oneBlueDot = value;
                RaisePropertyChanged(() => OneBlueDot);
            }
        }

        public bool TwoBlueDot
        {
            get => _twoBlueDot;
            set
            {
                _twoBlueDot = value;
                RaisePropertyChanged(() => TwoBlueDot);
            }
        }

        // Custom Color Bindings

        public Color ZeroBGColor
        {
            get => _zerobgcolor;
            set
            {
                _zerobgcolor = value;
                RaisePropertyChanged(() => ZeroBGColor);
            }
        }

        public Color OneBGColor
        {
            get => _onebgcolor;
            set
            {
                _onebgcolor = value;
                RaisePropertyChanged(() => OneBGColor);
            }
        }

        public Color TwoBGColor
        {
            get => _twobgcolor;
            set
            {
                _twobgcolor = value;
                RaisePropertyChanged(() => TwoBGColor);
            }
        }

        /// <summary>
        /// Turns a lambda such as () =&gt; ZeroBlueDot into the name "ZeroBlueDot" and passes it to
        /// OnPropertyChanged, so renaming the property keeps the notification name in step.
        /// </summary>
        void RaisePropertyChanged<T>(Expression<Func<T>> property)
        {
            var name = GetMemberInfo(property).Name;
            OnPropertyChanged(name);
        }

        MemberInfo GetMemberInfo(Expression expression)
        {
            MemberExpression operand;
            LambdaExpression lambdaExpression = (LambdaExpression)expression;
            // A conversion wrapping the member access appears as a UnaryExpression whose operand
            // is the member; any other body shape fails the cast to MemberExpression.
            if (lambdaExpression.Body is UnaryExpression)
            {
                operand = (MemberExpression)((UnaryExpression)lambdaExpression.Body).Operand;
            }
            else
                operand = (MemberExpression)lambdaExpression.Body;
            return operand.Member;
        }
    }
}
