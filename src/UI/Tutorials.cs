// The tutorial screens' namespace. TalentMiniDlg imports it without using any of its types yet.
namespace UI.Tutorials
{
}
