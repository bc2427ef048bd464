using System.Windows.Forms;
using Microsoft.Win32;
using ValroVex;
using ValroVex.OS;
using ValroVex.Security;
using ValroVex.DB;
