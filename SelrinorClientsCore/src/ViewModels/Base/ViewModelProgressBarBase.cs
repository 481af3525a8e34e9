/*
 * Holds five bindable image names, one per step, for view models that show step progress to derive
 * from. Each setter stores the value and raises a change notification on every assignment, without
 * comparing it to the old value.
 */
namespace Selrinor.Clients.Core.ViewModels.Base
{
	public abstract class ViewModelProgressBarBase : ViewModelBase
	{
		string _step1ballimage;
		public string Step_1_BallImage
		{
			get => _step1ballimage;
			set
			{
				_step1ballimage = value;
				// The explicit type argument is the same one the compiler would infer from the
				// lambda.
				RaisePropertyChanged<string>(() => Step_1_BallImage);

			}
		}

		string _step2ballimage;
		public string Step_2_BallImage
		{
			get => _step2ballimage;
			set
			{
				_step2ballimage = value;
				RaisePropertyChanged(() => Step_2_BallImage);

			}
		}

		string _step3ballimage;
		public string Step_3_BallImage
		{
			get => _step3ballimage;
			set
			{
				_step3ballimage = value;
				RaisePropertyChanged(() => Step_3_BallImage);

			}
		}

		string _step4ballimage;
		public string Step_4_BallImage
		{
			get => _step4ballimage;
			set
			{
				_step4ballimage = value;
				RaisePropertyChanged(() => Step_4_BallImage);

			}
		}

		string _step5ballimage;
		public string Step_5_BallImage
		{
			get => _step5ballimage;
			set
			{
				_step5ballimage = value;
				RaisePropertyChanged(() => Step_5_BallImage);

			}
		}

	}
}
