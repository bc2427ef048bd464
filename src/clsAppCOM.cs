using ADODB;
using ValroVex;
using ValroVex.Good.Media;
using ValroVex.DB;
using ValroVex.DB.ADO;
using ValroVex.EDM;
using ValroVex.Good.Media.Voci;
