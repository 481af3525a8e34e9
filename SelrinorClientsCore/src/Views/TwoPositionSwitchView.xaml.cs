/*
 * Two-position switch control that stores the selected position as 0 or 1 and mirrors it in bound
 * dot and background properties. A tap runs the TwoButtonDIPPos command with the tapped position
 * as its parameter; Button2DipSwitched computes the new position, stores it and updates the
 * visuals. Their setters raise PropertyChanged with a name taken from a lambda. SwitchValue
 * returns the stored index unchanged.
 */
using System;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Xamarin.Forms.Xaml;
using Xamarin.Forms;



namespace Selrinor.Clients.Core.Views
{
    public partial class TwoPositionSwitchView : ContentView
    {
        int _twopositioncurrentvalue;
       bool _zerobluedot;
        bool _onebluedot;

        Color _zerobgcolor;
        Color _onebgcolor;

        /// <summary>
        /// A new Command is built on every read; the tapped position arrives as the command
        /// parameter.
        /// </summary>
        public ICommand TwoButtonDIPPos =>
            new Command(Button2DipSwitched);

        public TwoPositionSwitchView()
       {
            InitializeComponent();
            // Matches the visuals to the index field's default of 0; each resource key must hold a
            // Color.
            ZeroBlueDot = true;
            OneBlueDot = false;
            ZeroBGColor = (Color)Application.Current.Resources["WhiteColor"];
            OneBGColor = (Color)Application.Current.Resources["DarkGrayColor"];
   
        }

        /// <summary>
        /// The raw index with no mapping, and no change notification is raised for it.
        /// </summary>
        public int SwitchValue => _twopositioncurrentvalue;
        

        void Button2DipSwitched(object obj)
        {
            int newvalue;
            int clickedvalue;

            // A non-numeric parameter makes int.Parse throw.
            clickedvalue = int.Parse(obj.ToString());

            // Tapping the current position toggles it, so 0 becomes 1 and 1 becomes 0; tapping the
            // other position selects it. Example: current 0, tap 1, new value 1.
            if ((clickedvalue == _twopositioncurrentvalue) && (clickedvalue == 0))
            {
                newvalue = 1;
            }

            else if ((clickedvalue == _twopositioncurrentvalue) && (clickedvalue == 1))
            {
                newvalue = 0;
            }

            else if (clickedvalue != _twopositioncurrentvalue)
            {
                newvalue = clickedvalue;
            }
            else    // Return To Default Value
            {
                // Reached only when the tapped value equals a current value outside 0 and 1.
                newvalue = 0;
            }

            // Stored before the visuals change, so PropertyChanged handlers reading SwitchValue
            // see the new position.
            _twopositioncurrentvalue = newvalue;

            // Any non-zero value shows position 1 as selected, with a white background on the
            // selected side.
            if (newvalue == 0)
            {
                ZeroBlueDot = true;
                OneBlueDot = false;
                ZeroBGColor = (Color)Application.Current.Resources["WhiteColor"];
                OneBGColor = (Color)Application.Current.Resources["DarkGrayColor"];
            }
            else
            {
                ZeroBlueDot = false;
                OneBlueDot = true;
                ZeroBGColor = (Color)Application.Current.Resources["DarkGrayColor"];
                OneBGColor = (Color)Application.Current.Resources["WhiteColor"];
            }
        }

        public bool ZeroBlueDot
        {
            get => _zerobluedot;
            set
            {
                // Setters raise PropertyChanged on every assignment, even when the value is
                // unchanged.
                _zerobluedot = value;
                RaisePropertyChanged(() => ZeroBlueDot);
            }
        }

        public bool OneBlueDot
        {
            get => _onebluedot;
            set
            {
                _onebluedot = value;
                RaisePropertyChanged(() => OneBlueDot);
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

        /// <summary>
        /// Derives the property name from a lambda, e.g. () =&gt; OneBlueDot gives "OneBlueDot",
        /// and passes it to OnPropertyChanged.
        /// </summary>
        void RaisePropertyChanged<T>(Expression<Func<T>> property)
        {
            var name = GetMemberInfo(property).Name;
            OnPropertyChanged(name);
        }

        /// <summary>
        /// Casts the argument to LambdaExpression, so only lambdas whose body is a member access,
        /// optionally wrapped in a conversion, are handled.
        /// </summary>
        MemberInfo GetMemberInfo(Expression expression)
        {
            MemberExpression operand;
            LambdaExpression lambdaExpression = (LambdaExpression)expression;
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
