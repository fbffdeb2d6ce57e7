/*
 * Declares an empty dialogs view model that holds no state or behavior.
 */
namespace DalleRa.viewmodel
{
    public class DialogsViewModel
    {
    }
}
