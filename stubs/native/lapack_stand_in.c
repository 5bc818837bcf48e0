/*
 * Stand-in for the native libraries libCBLAS.dll, libBLAS.dll and libLapack3_4.dll, which can't
 * be had here. Each upper-case name that the wrappers import forwards to the Fortran routine of
 * Debian's OpenBLAS, passing 1 for each hidden character length; cblas_dgemm is answered by
 * OpenBLAS itself, on which this library depends. The build compiles this file into the output
 * folder under the three names Mono looks for (libCBLAS.so, libBLAS.so, libLapack3_4.so).
 */
#include <stddef.h>

typedef const char cc;
typedef const int ci;

int idamin_(ci *n, const double *x, ci *incx);
void dgesvd_(cc *ju, cc *jvt, ci *m, ci *n, double *a, ci *lda, double *s, double *u, ci *ldu, double *vt, ci *ldvt, double *w, ci *lw, int *info, size_t, size_t);
void dgbbrd_(cc *vect, ci *m, ci *n, ci *ncc, ci *kl, ci *ku, double *ab, ci *ldab, double *d, double *e, double *q, ci *ldq, double *pt, ci *ldpt, double *c, ci *ldc, double *w, int *info, size_t);
void dbdsqr_(cc *uplo, ci *n, ci *ncvt, ci *nru, ci *ncc, double *d, double *e, double *vt, ci *ldvt, double *u, ci *ldu, double *c, ci *ldc, double *w, int *info, size_t);
void dpotrf_(cc *uplo, ci *n, double *a, ci *lda, int *info, size_t);
void dgetrf_(ci *m, ci *n, double *a, ci *lda, int *ipiv, int *info);
void dgelss_(ci *m, ci *n, ci *nrhs, double *a, ci *lda, double *b, ci *ldb, double *s, const double *rcond, int *rank, double *w, ci *lw, int *info);
void dgebal_(cc *job, ci *n, double *a, ci *lda, int *ilo, int *ihi, double *scale, int *info, size_t);
void zgebal_(cc *job, ci *n, void *a, ci *lda, int *ilo, int *ihi, double *scale, int *info, size_t);
void dhseqr_(cc *job, cc *compz, ci *n, ci *ilo, ci *ihi, double *h, ci *ldh, double *wr, double *wi, double *z, ci *ldz, double *w, ci *lw, int *info, size_t, size_t);
void zhseqr_(cc *job, cc *compz, ci *n, ci *ilo, ci *ihi, void *h, ci *ldh, void *wv, void *z, ci *ldz, void *w, ci *lw, int *info, size_t, size_t);
void dgttrf_(ci *n, double *dl, double *d, double *du, double *du2, int *ipiv, int *info);
void dgttrs_(cc *trans, ci *n, ci *nrhs, const double *dl, const double *d, const double *du, const double *du2, const int *ipiv, double *b, ci *ldb, int *info, size_t);
void dgesv_(ci *n, ci *nrhs, double *a, ci *lda, int *ipiv, double *b, ci *ldb, int *info);
void dgbsv_(ci *n, ci *kl, ci *ku, ci *nrhs, double *ab, ci *ldab, int *ipiv, double *b, ci *ldb, int *info);
void dgetrs_(cc *trans, ci *n, ci *nrhs, const double *a, ci *lda, const int *ipiv, double *b, ci *ldb, int *info, size_t);
void dposv_(cc *uplo, ci *n, ci *nrhs, double *a, ci *lda, double *b, ci *ldb, int *info, size_t);
void dpotrs_(cc *uplo, ci *n, ci *nrhs, const double *a, ci *lda, double *b, ci *ldb, int *info, size_t);

int IDAMIN(ci *n, const double *x, ci *incx)
{ return idamin_(n, x, incx); }

void DGESVD(cc *ju, cc *jvt, ci *m, ci *n, double *a, ci *lda, double *s, double *u, ci *ldu, double *vt, ci *ldvt, double *w, ci *lw, int *info)
{ dgesvd_(ju, jvt, m, n, a, lda, s, u, ldu, vt, ldvt, w, lw, info, 1, 1); }

void DGBBRD(cc *vect, ci *m, ci *n, ci *ncc, ci *kl, ci *ku, double *ab, ci *ldab, double *d, double *e, double *q, ci *ldq, double *pt, ci *ldpt, double *c, ci *ldc, double *w, int *info)
{ dgbbrd_(vect, m, n, ncc, kl, ku, ab, ldab, d, e, q, ldq, pt, ldpt, c, ldc, w, info, 1); }

void DBDSQR(cc *uplo, ci *n, ci *ncvt, ci *nru, ci *ncc, double *d, double *e, double *vt, ci *ldvt, double *u, ci *ldu, double *c, ci *ldc, double *w, int *info)
{ dbdsqr_(uplo, n, ncvt, nru, ncc, d, e, vt, ldvt, u, ldu, c, ldc, w, info, 1); }

void DPOTRF(cc *uplo, ci *n, double *a, ci *lda, int *info)
{ dpotrf_(uplo, n, a, lda, info, 1); }

void DGETRF(ci *m, ci *n, double *a, ci *lda, int *ipiv, int *info)
{ dgetrf_(m, n, a, lda, ipiv, info); }

void DGELSS(ci *m, ci *n, ci *nrhs, double *a, ci *lda, double *b, ci *ldb, double *s, const double *rcond, int *rank, double *w, ci *lw, int *info)
{ dgelss_(m, n, nrhs, a, lda, b, ldb, s, rcond, rank, w, lw, info); }

void DGEBAL(cc *job, ci *n, double *a, ci *lda, int *ilo, int *ihi, double *scale, int *info)
{ dgebal_(job, n, a, lda, ilo, ihi, scale, info, 1); }

void ZGEBAL(cc *job, ci *n, void *a, ci *lda, int *ilo, int *ihi, double *scale, int *info)
{ zgebal_(job, n, a, lda, ilo, ihi, scale, info, 1); }

void DHSEQR(cc *job, cc *compz, ci *n, ci *ilo, ci *ihi, double *h, ci *ldh, double *wr, double *wi, double *z, ci *ldz, double *w, ci *lw, int *info)
{ dhseqr_(job, compz, n, ilo, ihi, h, ldh, wr, wi, z, ldz, w, lw, info, 1, 1); }

void ZHSEQR(cc *job, cc *compz, ci *n, ci *ilo, ci *ihi, void *h, ci *ldh, void *wv, void *z, ci *ldz, void *w, ci *lw, int *info)
{ zhseqr_(job, compz, n, ilo, ihi, h, ldh, wv, z, ldz, w, lw, info, 1, 1); }

void DGTTRF(ci *n, double *dl, double *d, double *du, double *du2, int *ipiv, int *info)
{ dgttrf_(n, dl, d, du, du2, ipiv, info); }

void DGTTRS(cc *trans, ci *n, ci *nrhs, const double *dl, const double *d, const double *du, const double *du2, const int *ipiv, double *b, ci *ldb, int *info)
{ dgttrs_(trans, n, nrhs, dl, d, du, du2, ipiv, b, ldb, info, 1); }

void DGESV(ci *n, ci *nrhs, double *a, ci *lda, int *ipiv, double *b, ci *ldb, int *info)
{ dgesv_(n, nrhs, a, lda, ipiv, b, ldb, info); }

void DGBSV(ci *n, ci *kl, ci *ku, ci *nrhs, double *ab, ci *ldab, int *ipiv, double *b, ci *ldb, int *info)
{ dgbsv_(n, kl, ku, nrhs, ab, ldab, ipiv, b, ldb, info); }

void DGETRS(cc *trans, ci *n, ci *nrhs, const double *a, ci *lda, const int *ipiv, double *b, ci *ldb, int *info)
{ dgetrs_(trans, n, nrhs, a, lda, ipiv, b, ldb, info, 1); }

void DPOSV(cc *uplo, ci *n, ci *nrhs, double *a, ci *lda, double *b, ci *ldb, int *info)
{ dposv_(uplo, n, nrhs, a, lda, b, ldb, info, 1); }

void DPOTRS(cc *uplo, ci *n, ci *nrhs, const double *a, ci *lda, double *b, ci *ldb, int *info)
{ dpotrs_(uplo, n, nrhs, a, lda, b, ldb, info, 1); }
