using ADODB;
using ValroVex;
using ValroVex.OS;
